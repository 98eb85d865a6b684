/*
 * Checks the two-player scene: two goats on separate layers, a long run of platforms, no pickups
 * and difficulty 0.75. Each screen half jumps only its own player, and the game ends on a fall.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TwoPlayerTests
{
	[Fact]
	public void ATouchJumpsOnlyThePlayerOfItsHalfAndAFallEndsTheGame() {
		Host.Play("Game2p", "wait 1");
		// Autobots are left out, and sorting by layer puts the Player2p goat second.
		Player[] players = Object.FindObjectsOfType<Player>().Where(p => !(p is AutoBot)).OrderBy(p => p.gameObject.layer).ToArray();
		Assert.Equal(new[] { "PlayerMountainGoat", "PlayerMountainGoat" }, players.Select(p => p.playerName));
		Assert.Equal(LayerMask.NameToLayer("Player2p"), players[1].gameObject.layer);
		Transform platforms = GameObject.Find("Platforms").transform;
		Assert.True(platforms.GetChild(platforms.childCount - 1).position.x > 50);
		Assert.Empty(Object.FindObjectsOfType<Item>());
		Assert.Equal(0.75f, Global.difficultyValue);

		// A touch at y 100 jumps only the first player 4 units; one at y 600 jumps only the
		// second, and the score stays 0.
		Host.Do("touch 640 100", "wait 1.5");
		Assert.Equal(4f, players[0].transform.position.x, 1);
		Assert.Equal(0f, players[1].transform.position.x, 1);
		Host.Do("touch 640 600", "wait 1.5");
		Assert.Equal(4f, players[1].transform.position.x, 1);
		Assert.Equal(0, Global.gameManagerLocal.score);

		// With no more taps the game must end within 20 s of clock, and the report panel shows a
		// second later.
		Assert.True(Host.WaitUntil(() => !Global.isPlaying, 20));
		Host.Do("wait 1");
		Assert.True(Host.Find<GameManager>().panelReport.gameObject.activeSelf);
	}
}
