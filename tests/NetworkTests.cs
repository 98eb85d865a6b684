/*
 * Starts the network scene, hosts, jumps six times and checks that platforms are spawned ahead and
 * the first is despawned behind.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NetworkTests
{
	[Fact]
	public void TheHostSpawnsItsPlayerAndPlatformsComeAheadAndGoBehind() {
		Host.Play("GameNetwork", "wait 0.5");
		Transform platforms = GameObject.Find("Platforms").transform;
		// Before hosting there is no player and only one platform.
		Assert.Null(Global.player);
		Assert.Equal(1, platforms.childCount);

		Host.Do("click Host", "wait 0.5");
		Assert.True(Global.isServer);
		Assert.True(Global.player.GetComponent<TANetworkPlayer>().isLocalPlayer);
		Assert.Equal(LayerMask.NameToLayer("Player"), Global.player.gameObject.layer);
		Transform first = platforms.GetChild(0);
		Assert.All(platforms.Cast<Transform>(), p => Assert.True(p.GetComponent<Platform>().enabled));

		// Six jumps of 4 units each bring the player to x 24, by which time the first platform is
		// inactive and no longer under Platforms.
		for (int i = 0; i < 6; i++) Host.Do("tap", "wait 0.6");
		Assert.Equal(24f, Global.player.transform.position.x, 1);
		Assert.True(Global.gameManagerLocal.score > 0);
		Assert.True(platforms.Cast<Transform>().Max(p => p.position.x) > 40);
		Assert.False(first.gameObject.activeSelf);
		Assert.DoesNotContain(platforms.Cast<Transform>(), p => p == first);
	}
}
