using UnityEngine;
using PathologicalGames;

public class BGM : Singleton<BGM>
{
    public AudioClip audioClip = null;

	public BGM()
	{
	}

    public override void Awake() 
	{ 
		base.Awake();

        // A duplicate singleton that is about to be destroyed must not start a second track.
        if (bAboutToDestroy == false)
        {
            AudioSource audioSource = GetComponent<AudioSource>();

            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }

    // Use this for initialization
	void Start () 
	{

	}
		
	// Update is called once per frame
	void Update () 
	{
	
	}
}
