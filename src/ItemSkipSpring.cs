using UnityEngine;

public class ItemSkipSpring : Item {
	
	public override string itemName { get { return "SkipSpring"; } }
	
	public override void RewardToPlayer(Player player) {
		// The spring carries the player over the next platforms, as the "?" item's warp does.
		player.TriggerWarp();
		GameAnalytics.SendGetItem(itemName, Global.gameManagerLocal.distanceScore);
	}
}
