/*
 * Each test starts a Game scene through Host, spawns a pickup or an enemy from a PoolManager pool
 * next to the player or on its next platform, then sends taps and waits and checks the result. The
 * checks read the counters in Global, the Unibiller balance, the log text that Host.Do returns and
 * the UILabels on screen.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class EncounterTests
{
	// A new game with the given pickup put, as GameManager puts it, on the platform the first jump lands on.
	static Transform PutOnTheNextPlatform(string pickup, float height) {
		// Half a second into a game the player stands on its first platform. The pickup is spawned
		// height above that platform's next one and is parented to it, so it moves along with the
		// platform. The platform is returned so a test can measure from it.
		Host.Play("Game", "wait 0.5");
		Transform next = Global.player.currentSupportingPlatform.GetComponent<Platform>().nextPlatform;
		PoolManager.Pools["Platform"].Spawn(pickup, next.position + new Vector3(0, height, 0), Quaternion.identity, next);
		return next;
	}

	[Fact]
	public void ACoinOnTheNextPlatformGivesItsCoinsWithAMessage() {
		PutOnTheNextPlatform("CoinGold", 0.25f);
		string log = Host.Do("tap", "wait 0.6");
		// A gold coin is worth 10, and it counts both in the game's own total and in the Unibiller
		// "Coin" balance.
		Assert.Equal(10, Global.gameManagerLocal.coin);
		Assert.Equal(10m, Unibiller.GetCurrencyBalance("Coin"));
		Assert.Contains("getItem: name=0", log);
		// The +10 label has to sit under the object named HUDMessageCoin, not merely exist
		// somewhere.
		Assert.Contains(Object.FindObjectsOfType<UILabel>(), label => label.text == "+10" && label.transform.parent.name == "HUDMessageCoin");
	}

	[Fact]
	public void ASkipSpringCarriesThePlayerFivePlatformsOn() {
		Transform next = PutOnTheNextPlatform("SkipSpring", 0f);
		string log = Host.Do("tap", "wait 4");
		Assert.Contains("getItem: name=4", log);
		// Six steps are the jump onto the spring's platform plus the five platforms that the
		// spring carries the player over, and the distance score counts them the same way. The
		// landing platform lies 20 further along x than the spring's, checked to one decimal
		// place.
		Assert.Equal(6, Global.player.numSteps);
		Assert.Equal(6, Global.gameManagerLocal.distanceScore);
		Assert.Equal(next.position.x + 20, Global.player.currentSupportingPlatform.position.x, 1);
	}

	[Fact]
	public void ALandingTakesTheQuestionItemThatStandsOnThePlatform() {
		PutOnTheNextPlatform("ItemQuestion", 0f);
		string log = Host.Do("tap", "wait 4");
		Assert.Contains("getItem: name=3", log);
	}

	[Fact]
	public void AnEagleThatMeetsThePlayerCostsItsOnlyLife() {
		Host.Play("Game", "wait 0.5");
		PoolManager.Pools["Enemy"].Spawn("Eagle", Global.player.transform.position + new Vector3(0, 2, 0), Quaternion.identity);
		// The eagle appears 2 above the player, and the run has to end within WaitUntil's limit of
		// 3. The player stays active, and one second later the report panel is up.
		Assert.True(Host.WaitUntil(() => !Global.isPlaying, 3));
		Assert.True(Global.player.gameObject.activeSelf);
		Host.Do("wait 1");
		Assert.True(Host.Find<GameManager>().panelReport.gameObject.activeSelf);
	}

	[Fact]
	public void AGhostJumpsOnItsOwnAndPassingItGivesItsBonus() {
		Host.Play("Game", "wait 0.5");
		Transform start = Global.player.currentSupportingPlatform;
		AutoBot ghost = PoolManager.Pools["Enemy"].Spawn("AutoBotDog", start.position + new Vector3(0, 0.63f, 0.1f), Quaternion.identity).GetComponent<AutoBot>();
		ghost.SetRank(0.5f);
		ghost.numSteps = -10;
		// The ghost starts just above the player's platform with its step count at -10. One jump
		// has to pass it and give 82 coins and a score of 1 plus a bonus of 16, with a +82 label.
		Host.Do("tap", "wait 0.6");
		Assert.Equal(82, Global.gameManagerLocal.coin);
		Assert.Equal(1 + 16, Global.gameManagerLocal.score);
		Assert.True(ghost.bPassedByPlayer);
		Assert.Contains(Object.FindObjectsOfType<UILabel>(), label => label.text == "+82");
		// With no taps of its own, the ghost has to get more than 3 past the start platform along
		// x within the limit of 10.
		Assert.True(Host.WaitUntil(() => ghost.transform.position.x > start.position.x + 3, 10));
	}

	[Fact]
	public void AGhostThatCrossesTheLeftEdgeGoesBackToItsPoolWhole() {
		Host.Play("Game", "wait 0.5");
		Transform ghost = PoolManager.Pools["Enemy"].Spawn("AutoBotDog", GameObject.Find("Left").transform.position + new Vector3(0, 3, 0), Quaternion.identity);
		Host.Do("wait 0.2");
		// Within 0.2 of appearing above the object named Left, the ghost has to be despawned, and
		// its CollisionTrigger child has to still be active in the pool.
		Assert.False(PoolManager.Pools["Enemy"].IsSpawned(ghost));
		Assert.True(ghost.Find("CollisionTrigger").gameObject.activeSelf);
	}
}
