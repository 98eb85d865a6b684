using UnityEngine;

/// <summary>
/// Instance must be the deriving class itself, so instance has that type.
/// </summary>
public class Singleton<Instance>: MonoBehaviour where Instance : Singleton<Instance>
{
	public static Instance instance;	// Access singleton
	public bool isPersistant;			// Set DontDestroyOnLoad if it is true
	
	protected bool bFirstRun = false;
	protected bool bAboutToDestroy;		// Indicator flag to destroy this by another instance of singleton

	public virtual void Awake () {
		bAboutToDestroy = false;
		
		if(isPersistant)
		{
			if(!instance)
			{
				instance = this as Instance;
				DontDestroyOnLoad(gameObject);	// after DontDestroyOnLoad, even if scene is changed, this game object is not destoryed.
			}
			//Make sure that we only ever have ONE instance
			else
			{
				// Later persistent copies destroy themselves, and bAboutToDestroy lets subclasses
				// skip their own setup.
				bAboutToDestroy = true;
				DestroyObject(gameObject);
			}
		} else {
			// A non-persistent copy replaces instance on every Awake.
			instance = this as Instance;
		}
	}
}
