/*
 * A random-reward pickup. On collection it picks one of five equally likely outcomes: coins,
 * score, a warp, 10 seconds of invulnerability, or aligning all platforms. The coin and score
 * cases also show a floating HUD message, and every pickup is reported to analytics and social
 * services. Nothing is granted when Global.gameManager is null, and the reporting step reads
 * Global.gameManagerLocal.
 */
using UnityEngine;
using PathologicalGames;

public class ItemQuestion : Item {
	
	public override string itemName { get { return "Question"; } }
	
	public int coinMin, coinMax;
	public int scoreMin, scoreMax;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}	
	
	protected override void OnSpawned() {		
		// Rotation is reset before the base hook restores the "Item" layer and clears bConsumed.
		transform.rotation = Quaternion.identity;
		base.OnSpawned();
    }

    protected override void OnDespawned() {
		base.OnDespawned();
    }

	public override void RewardToPlayer(Player player) {
		if (Global.gameManager == null) return;
		
		// Each band 0.2 wide is one outcome. For example, ran = 0.45 falls in [0.4, 0.6) and
		// triggers a warp.
		float ran = Random.Range(0.0f, 1.0f);
		if (ran < 0.2f) {
			// The integer Random.Range excludes its maximum, so coinMin = 1 and coinMax = 5 yield
			// 1 to 4. The score roll below works the same way.
			int coinGain = Random.Range(coinMin, coinMax);			
			Global.gameManager.GetCoin(player, coinGain);
			Debug.Log ("Get " + coinGain + " coins");
			
			PutMessage("+"+coinGain, "HUDMessageCoin");
		} else if (ran < 0.4f) {
			int scoreGain = Random.Range(scoreMin, scoreMax);			
			Global.gameManager.GetScore(player, scoreGain);
			Debug.Log ("Get " + scoreGain + " scores");						
			
			PutMessage ("+"+scoreGain, "HUDMessage");
		} else if (ran < 0.6f) {
			player.TriggerWarp();
		} else if (ran < 0.8f) {
			player.SetInvulnerable(10);
			Debug.Log ("10sec. Invulnerable!!");
		} else {
			Global.gameManager.AlignAllPlatforms();
		}
		
		GameAnalytics.SendGetItem(itemName, Global.gameManagerLocal.distanceScore);
		SocialManager.ReportGetItem(itemName);
	}
	
	public override void Disappear() {
		base.Disappear();
	}
	
	private void PutMessage(string text) {
		PutMessage(text, "HUDMessageCoin");
	}
	
	private void PutMessage(string text, string hudMessagePrefabName) {
		SpawnPool poolEffect = PoolManager.Pools["Effects"];
		Transform trnMessage = poolEffect.Spawn("HUDMessage3D");
		// The message appears half a unit above the item and is returned to the pool after 5
		// seconds.
		trnMessage.position = transform.position + Vector3.up * 0.5f;
		HUDMessage3D hudMessage = trnMessage.GetComponent<HUDMessage3D>();		
		hudMessage.str = text;
		hudMessage.Init(hudMessagePrefabName);

		poolEffect.Despawn(trnMessage, 5.0f);
	}
}
