/*
 * Sits on a child of a Character and, when it enters a Platform or PlatformSteel collider, tells
 * that parent it cannot stand.
 */
using UnityEngine;

public class CharacterFrontTrigger : MonoBehaviour
{
    private Character character;
 
	public CharacterFrontTrigger()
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
            character.DisableToStand();
        }
	}
}
