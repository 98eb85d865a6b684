/*
 * An enemy that settles contact with the player. If the player can beat an Eagle, this enemy
 * crashes and dies. If the player is invulnerable to Eagles, nothing happens. Otherwise it shows a
 * damage effect and ends the game when the player's DieOnce returns true. Die sends it back to the
 * "Enemy" pool after 2 seconds with physics enabled, and awards its score.
 */
using UnityEngine;
using PathologicalGames;

public class NeedleBall : Character {
	
	public AudioClip audioCrash;	
	private AudioSource audioSrc = null;

    public int score = 1;

	protected override void Awake() {
		// AddMissingComponent adds an AudioSource only when one is absent; OnSpawned repeats this
		// for pooled reuse.
		audioSrc = gameObject.AddMissingComponent<AudioSource>();
	}
	
	// Use this for initialization
	protected override void Start () {
	}
	
	void OnSpawned() {
		audioSrc = gameObject.AddMissingComponent<AudioSource>();
		GetComponent<Rigidbody>().isKinematic = true;
    }

    void OnDespawned() {
        GetComponent<Rigidbody>().isKinematic = true;
    }
	
	// Update is called once per frame
	protected override void Update () {
	}
	
    void OnTriggerEnter(Collider other) {
        if(other.gameObject.tag == "PlayerBody") {
            Player player = other.transform.parent.GetComponent<Player>();
            
			// The checks use typeof(Eagle), so this enemy follows the same win and invulnerability
			// rules as eagles.
			if (player.CanWin(typeof(Eagle))) {
				if (audioCrash != null)	 audioSrc.PlayOneShot(audioCrash);
				Die();
			} else if (player.IsInvulnerable(typeof(Eagle))) {
				Debug.Log("invulnerable!!");
			} else {				
				Utils.EffectDamage(transform);
				if (audioCrash != null)	 audioSrc.PlayOneShot(audioCrash);
	            if (player.DieOnce(GameManager.GameOverState.Enemy)) {
		            GameObject goGameManager = GameObject.Find("GameManager");
		            GameManager gameManager = goGameManager.GetComponent<GameManager>();
		            gameManager.GameOver(GameManager.GameOverState.Enemy);
				}
	        }
        }
    }

    public override void Die() {
        SpawnPool poolEnemy = PoolManager.Pools["Enemy"];
        if (poolEnemy != null && poolEnemy.IsSpawned(transform)) {
			iTween.Stop(gameObject);
			// The body is non-kinematic during the 2-second despawn delay; the pool hooks make it
			// kinematic again.
			GetComponent<Rigidbody>().isKinematic = false;
            poolEnemy.Despawn(transform, 2.0f);
        }

        // Score is awarded even when the object was not spawned from the pool, and GetScore
        // discards it at distance 0.
        Global.gameManagerLocal.GetScore(score);
    }
}
