/*
 * Forwards a child trigger's contacts to the parent Character. Entering a collider tagged as a
 * platform starts StandAlign with this trigger. Leaving anything on the Platform layer calls
 * EscapeFromPlatform, so entry is matched by tag and exit by layer.
 */
using UnityEngine;

public class CharacterTrigger : MonoBehaviour 
{
    private Character character;
 
	public CharacterTrigger()
	{
	}

    void Awake()
    {
        character = transform.parent.GetComponent<Character>();
    }

	void OnTriggerEnter(Collider coll)
	{
        if (coll.gameObject.tag == "Platform" || coll.gameObject.tag == "PlatformSteel")
		{
            character.StandAlign(coll.transform, this.transform);
        }
	}

	void OnTriggerExit(Collider coll)
	{
		if (coll.gameObject.layer == LayerMask.NameToLayer("Platform"))
		{
            character.EscapeFromPlatform(coll.transform, this.transform);
        }
	}
}
