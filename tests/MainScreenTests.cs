/*
 * Checks the menu scene: the default goat is selected and saved, music plays, a tap hops the goat
 * and it lands back where it stood, an eagle appears, and ButtonPlay loads the Game scene.
 */
using UnityEngine;
using Xunit;

public class MainScreenTests
{
	[Fact]
	public void TheMenuShowsTheCharacterHopsSpawnsEaglesAndLoadsTheGame() {
		string log = Host.Play("MainScreen", "wait 0.5");
		Assert.Contains("selected player = PlayerMountainGoat", log);
		Assert.Equal("PlayerMountainGoat", CryptoPlayerPrefs.GetString("SelectedPlayer"));
		Assert.True(GameObject.Find("BGM").GetComponent<AudioSource>().isPlaying);

		Player player = Host.Find<Player>();
		float standing = player.transform.position.y;
		// A tap lifts the goat over 0.5 within 0.15 s; a second later it is back at its standing
		// height to two decimals and ready to jump.
		Host.Do("tap", "wait 0.15");
		Assert.True(player.transform.position.y > standing + 0.5f);
		Host.Do("wait 1");
		Assert.Equal(standing, player.transform.position.y, 2);
		Assert.True(player.bReadyToJump);

		Host.Do("wait 3");
		Assert.NotNull(Host.Find<Eagle>());

		Host.Do("click ButtonPlay", "wait 0.5");
		Assert.Equal("Game", Application.loadedLevelName);
	}
}
