/*
 * Checks each animal's skill and the effects of lives, invulnerability and time stop. PlayAs
 * writes the animal choice and an optional level-up into saved preferences, then restarts through
 * the menu into the game, so the spawned player reads them. Other tests spawn players straight
 * from the Player pool after writing level-up keys.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class PlayerTests
{
	// A first start that plays the given animal, levelled up when asked.
	static void PlayAs(string playerName, bool levelledUp) {
		// A first start gives empty preferences; the Restart below keeps what is written here.
		Host.Play("MainScreen");
		CryptoPlayerPrefs.SetString("SelectedPlayer", playerName);
		// Stamping the level-up key with the current seconds value makes it count as just begun.
		if (levelledUp) CryptoPlayerPrefs.SetInt(Utils.GetPlayerLevelUpKey(playerName), Utils.GetSecondsSince20150613());
		Host.Restart("MainScreen", "click ButtonPlay", "wait 0.5");
	}

	[Fact]
	public void ALevelledUpAnimalGetsItsSkillAndAPlainOneNone() {
		// An animal that is not levelled up stays level 1 with no boost and one life.
		PlayAs("PlayerMountainGoat", false);
		Player goat = Global.player;
		Assert.Equal(1, goat.playerLevel);
		Assert.False(goat.scoreBoost);
		Assert.Equal(1, goat.maxLifeCount);

		// Every listed animal is levelled up at once; each fresh spawn below reads its own key.
		foreach (string name in new[] { "PlayerMountainGoat", "PlayerSheep", "PlayerTurtle", "PlayerMallardDuck", "PlayerCat", "PlayerDog", "PlayerReindeer", "PlayerPig" }) {
			CryptoPlayerPrefs.SetInt(Utils.GetPlayerLevelUpKey(name), Utils.GetSecondsSince20150613());
		}
		SpawnPool pool = PoolManager.Pools["Player"];
		Player Spawn(string name) { return pool.Spawn(name).GetComponent<Player>(); }
		Assert.True(Spawn("PlayerMountainGoat").scoreBoost);
		Assert.Equal(1f, Spawn("PlayerSheep").TimeThresholdForComboJump);
		Assert.Equal(0.1f, Spawn("PlayerTurtle").scrollSpeedBoost);
		Assert.Equal(1.5f, Spawn("PlayerMallardDuck").jumpBoost);
		Assert.Equal(3, Spawn("PlayerCat").maxLifeCount);
		Assert.True(Spawn("PlayerDog").canWinEagle);
		Assert.True(Spawn("PlayerReindeer").timeStopWhenJump);
		Assert.True(Spawn("PlayerPig").moneyBoost);
		Assert.Equal(2, Spawn("PlayerPig").playerLevel);
	}

	[Fact]
	public void WithLivesLeftTheScrolledOutPlayerComesBackThroughGrayscaleElseTheGameEnds() {
		PlayAs("PlayerCat", true);
		Player cat = Global.player;
		GrayscaleAlpha grayscale = Camera.main.GetComponent<GrayscaleAlpha>();
		Host.Do("tap", "wait 1.5");
		Assert.Equal(4f, cat.transform.position.x, 1);

		// Two passes for the two spare lives: each time the cat is scrolled out, it revives
		// through grayscale and ends 0.63 above a platform; the third loss ends the game.
		for (int life = 3; life > 1; life--) {
			Assert.True(Host.WaitUntil(() => cat.bReincarnating, 10));
			Assert.True(Global.isPlaying);
			Host.Do("wait 0.2");
			Assert.True(grayscale.enabled);
			Assert.True(Host.WaitUntil(() => !cat.bReincarnating, 5));
			Host.Do("wait 0.5");
			Assert.False(grayscale.enabled);
			Assert.Equal(0.63f, cat.transform.position.y - cat.currentSupportingPlatform.position.y, 1);
		}
		Assert.True(Host.WaitUntil(() => !Global.isPlaying, 10));
		Host.Do("wait 1");
		Assert.True(Host.Find<GameManager>().panelReport.gameObject.activeSelf);
	}

	[Fact]
	public void AnInvulnerablePlayerFlashesRedEachTimeItIsGranted() {
		Host.Play("Game", "wait 0.5");
		Renderer mesh = Global.player.meshModel.GetComponent<Renderer>();
		for (int grant = 0; grant < 2; grant++) {
			// Granted twice to check that a second grant flashes again: red with the colorized
			// shader, then white with Standard after 1.5 s.
			Global.player.SetInvulnerable(1);
			Assert.Equal(Color.red, mesh.material.color);
			Assert.Equal("Mobile/DiffuseColorized", mesh.material.shader.name);
			Host.Do("wait 1.5");
			Assert.Equal(Color.white, mesh.material.color);
			Assert.Equal("Standard", mesh.material.shader.name);
		}
	}

	[Fact]
	public void TimeStopsInGrayscaleWhileTheReindeerJumps() {
		PlayAs("PlayerReindeer", true);
		Host.Do("tap", "wait 0.1");
		GrayscaleAlpha grayscale = Camera.main.GetComponent<GrayscaleAlpha>();
		Assert.True(grayscale.enabled);
		// the camera renders the effect: its material has the alpha
		Material material = (Material)typeof(ImageEffectBase).GetProperty("material", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(grayscale);
		Assert.Equal(1f, material.GetFloat("_Alpha"));
		// While the reindeer is in the air every moving platform is paused, and all resume once
		// the effect ends.
		Assert.All(Object.FindObjectsOfType<PlatformMoving>(), p => Assert.True(p.IsPaused));
		Host.Do("wait 1.5");
		Assert.False(Camera.main.GetComponent<GrayscaleAlpha>().enabled);
		Assert.All(Object.FindObjectsOfType<PlatformMoving>(), p => Assert.False(p.IsPaused));
	}
}
