/*
 * Base class for pickups. When an object tagged "PlayerBody" enters the trigger, RewardToPlayer
 * runs on the Player found on that object's parent, then the pickup sound plays and the item is
 * removed. bConsumed stops repeat pickups until OnSpawned or OnDespawned clears it. Subclasses
 * override RewardToPlayer and may extend the spawn hooks.
 */
using UnityEngine;
using PathologicalGames;

public class Item : MonoBehaviour {
	
	public virtual string itemName { get { return string.Empty; } }
	
	public AudioClip audioGet;
	
	public bool bConsumed = false;
	
	void Awake() {
		
	}
	
	// Use this for initialization
	void Start () {
		bConsumed = false;	
	}
	
	// Update is called once per frame
	void Update () {

	}		
	
	protected virtual void OnSpawned() {
		gameObject.layer = LayerMask.NameToLayer("Item");
		bConsumed = false;
    }

    protected virtual void OnDespawned() {
        gameObject.layer = LayerMask.NameToLayer("Item");
		transform.parent = null;
        bConsumed = false;
		
		Rigidbody rigidbody =  GetComponent<Rigidbody>();
		// Despawned items are left kinematic, so a reused item does not start under physics.
		rigidbody.isKinematic = true;
    }

		
	void OnTriggerEnter(Collider coll) {
		if (coll.gameObject.tag == "PlayerBody" && !bConsumed) {		
			Player player = coll.gameObject.transform.parent.GetComponent<Player>();
			RewardToPlayer(player);
			
			PlayAudio();
			Disappear();
			// Set last, and it stays set until the next spawn or despawn clears it.
			bConsumed = true;			
		}
	}	
	
	public virtual void RewardToPlayer(Player player) {}
	
	public virtual void PlayAudio() {
        SpawnPool poolEffect = PoolManager.Pools["Effects"];
        // The sound plays from a pooled "PlayAudio" effect that is despawned after 2 seconds, so
        // it can outlast the item itself.
        Transform trnEffect = poolEffect.Spawn("PlayAudio", Vector3.zero, Quaternion.identity);
        AudioSource source = trnEffect.GetComponent<AudioSource>();
        source.PlayOneShot(audioGet);
        poolEffect.Despawn(trnEffect, 2.0f);
	}

	public virtual void Disappear() {
		// The layer is changed first, so collisions stop even when the item is not in the Platform
		// pool and stays in the scene.
		gameObject.layer = LayerMask.NameToLayer("NoCollision");
		
		SpawnPool poolPlatform = PoolManager.Pools["Platform"];
		if (poolPlatform.IsSpawned(transform)) {
			if (Global.gameManager.bNetworkPlayer) {
			
			}
			poolPlatform.Despawn(transform);
		}
	}
}
