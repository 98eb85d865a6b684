/*
 * These tests play runs to game over and press the report panel's buttons: continue, gift, ads,
 * replay, menu and shop. They also cover pausing and the loss of focus, the range of the free
 * gift, and which ad network is chosen. Most tests go through GameOver, which puts coins on the
 * Unibiller balance from the main screen, restarts Game, makes one jump and waits until the run
 * has ended and the report has had a second to appear. Buttons are pressed by name with "click",
 * and Host.Popup returns the text of the popup that is showing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameOverTests
{
	// A run that lands once and is scrolled out, with the coins given beforehand.
	static GameManager GameOver(int coins) {
		// The coins are credited while MainScreen is loaded, and only then is Game restarted, so
		// the run starts with that balance. WaitUntil's limit of 20 leaves time for the platform
		// to scroll out.
		Host.Play("MainScreen");
		Unibiller.CreditBalance("Coin", coins);
		Host.Restart("Game", "wait 0.5", "tap", "wait 1.5");
		Assert.True(Host.WaitUntil(() => !Global.isPlaying, 20));
		Host.Do("wait 1");
		return Host.Find<GameManager>();
	}

	/// <summary>
	/// Gives the names of the direct children of the object named Platforms, in child order, so
	/// that two runs' layouts can be compared.
	/// </summary>
	static string[] Platforms() { return GameObject.Find("Platforms").transform.Cast<Transform>().Select(p => p.name).ToArray(); }

	[Fact]
	public void ContinuingTakesTheCoinsAndBringsThePlayerBack() {
		GameManager manager = GameOver(100);
		// The first continue costs 2 coins, and after one continue the cost shown is 4, as checked
		// at the end of this test.
		Assert.Equal("-2", manager.CoinToContinue);
		Host.Do("click ButtonContinue");
		Assert.Equal("Continue for 2 coins?", Host.Popup());
		// Cancel has to leave the game over and the report panel up.
		Host.Do("click Cancel");
		Assert.False(Global.isPlaying);
		Assert.True(manager.panelReport.gameObject.activeSelf);

		// After OK, 100 - 2 = 98 coins remain, both in the game and in Unibiller. Time runs at
		// GameTimeScale again, recording goes on, and the player is put back 0.63 above its
		// platform, checked to one decimal place.
		Host.Do("click ButtonContinue", "click OK", "wait 1");
		Assert.Equal(98, Global.gameManagerLocal.coin);
		Assert.Equal(98m, Unibiller.GetCurrencyBalance("Coin"));
		Assert.True(Global.isPlaying);
		Assert.Equal(GameManager.GameTimeScale, Time.timeScale);
		Assert.False(manager.panelReport.gameObject.activeSelf);
		Assert.True(Everyplay.IsRecording());
		Assert.Equal(0.63f, Global.player.transform.position.y - Global.player.currentSupportingPlatform.position.y, 1);
		Assert.Equal("-4", manager.CoinToContinue);
	}

	[Fact]
	public void ContinuingWithTooFewCoinsSaysSo() {
		GameOver(1);
		Host.Do("click ButtonContinue");
		Assert.Equal("Not enough coins.", Host.Popup());
		Host.Do("click OK");
		Assert.False(Global.isPlaying);
		Assert.Equal(1, Global.gameManagerLocal.coin);
	}

	[Fact]
	public void TheGiftAndTheAdGiveTheirCoins() {
		GameManager manager = GameOver(0);
		int gift = manager.freeGiftCoin;
		Host.Do("click ButtonGift");
		Assert.Equal(gift, Global.gameManagerLocal.coin);
		Assert.Equal("You got " + gift + " coins!", Host.Popup());
		// While the gift's popup is still up, the ad button gives nothing. Only after OK does a
		// second press add the ad's 40 coins, half a second later.
		Host.Do("click ButtonWatchAds");
		Assert.Equal(gift, Global.gameManagerLocal.coin);
		Host.Do("click OK", "click ButtonWatchAds", "wait 0.5");
		Assert.Equal(gift + 40, Global.gameManagerLocal.coin);
		Assert.Equal(gift + 40, (int)Unibiller.GetCurrencyBalance("Coin"));
		Assert.Equal("You got 40 coins!", Host.Popup());
		Assert.True(Global.gameManagerLocal.bAlreadyWatchedAdsInThisGame);
	}

	[Fact]
	public void ReplayStartsAnewWithTheRecordsAndMenuGoesBack() {
		Host.Play("Game", "wait 0.5");
		string[] firstPlatforms = Platforms();
		GameManager first = GameOver(0);
		// Replay has to build a new platform layout and a new GameManager. The score starts at 0,
		// but the high score of 1 from the single landing is kept.
		Host.Do("click ButtonReplay", "wait 0.5");
		Assert.NotEqual(firstPlatforms, Platforms());
		GameManager second = Host.Find<GameManager>();
		Assert.NotSame(first, second);
		Assert.True(Global.isPlaying);
		Assert.Equal(0, Global.gameManagerLocal.score);
		Assert.Equal(1, Global.gameManagerLocal.highScore);

		Assert.True(Host.WaitUntil(() => !Global.isPlaying, 20));
		Host.Do("wait 1", "click ButtonMenu", "wait 0.5");
		Assert.Equal("MainScreen", Application.loadedLevelName);
	}

	[Fact]
	public void TheShopOpensOverTheGameAndBackReturnsToTheSameGame() {
		GameManager manager = GameOver(0);
		// The shop takes the GameManager's place, and Back has to return to that very instance
		// with its report panel still open.
		Host.Do("click ButtonShop", "wait 0.5");
		Assert.NotNull(Host.Find<ShopManager>());
		Assert.Null(Host.Find<GameManager>());
		Host.Do("click ButtonBack", "wait 1");
		Assert.Null(Host.Find<ShopManager>());
		Assert.Same(manager, Host.Find<GameManager>());
		Assert.True(manager.panelReport.gameObject.activeSelf);
	}

	[Fact]
	public void PausingStopsTheGameAndResumingGoesOn() {
		Host.Play("Game", "wait 0.5");
		GameManager manager = Host.Find<GameManager>();
		Host.Do("click ButtonPause");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(manager.panelPause.gameObject.activeSelf);
		Assert.True(Everyplay.IsPaused());
		Assert.All(Object.FindObjectsOfType<PlatformMoving>(), p => Assert.True(p.IsPaused));

		Host.Do("click ButtonResume");
		Assert.Equal(GameManager.GameTimeScale, Time.timeScale);
		Assert.False(manager.panelPause.gameObject.activeSelf);
		Assert.False(Everyplay.IsPaused());
		Assert.All(Object.FindObjectsOfType<PlatformMoving>(), p => Assert.False(p.IsPaused));

		// "focus 0" is the loss of focus, which pauses the game just as the pause button does.
		Host.Do("focus 0");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(manager.panelPause.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(23, 5, 10)]
	[InlineData(200, 25, 25)]
	public void TheGiftIsAFifthToTwoFifthsOfTheScoreAtMost25(int score, int min, int max) {
		Host.Play("Game", "wait 0.5");
		// For a score of 23, a fifth is 4.6 and two fifths are 9.2, so the bounds of 5 and 10
		// allow for rounding. For 200 the cap of 25 is both bounds. GameOver is called directly
		// with the Enemy state.
		Global.gameManagerLocal.score = score;
		Host.Find<GameManager>().GameOver(GameManager.GameOverState.Enemy);
		Assert.InRange(Host.Find<GameManager>().freeGiftCoin, min, max);
	}

	[Fact]
	public void AnAdIsChosenOnlyWhenOneIsLoadedAndOnlyItIsShown() {
		Host.Play("MainScreen");
		GameAd ad = Host.Find<GameAd>();
		GameAd.IsAdMobReady = false;
		// With AdMob marked not ready, the first choice gives 0 and the second gives 40 with AdMob
		// as the type. Setting OK to show ads then raises only AdMob's flag, and clearing it
		// lowers that flag again.
		Assert.Equal(0, ad.SelectAds());
		Assert.Equal(40, ad.SelectAds());
		Assert.Equal(GameAd.AdType.AdMob, ad.adType);
		Assert.True(ad.IsAdStillValid());

		ad.SetOKtoShowAds(true);
		Assert.True(ad.okToShowAdMob);
		Assert.False(ad.okToShowUnityAds || ad.okToShowIAd || ad.okToShowAudienceNetwork);
		ad.SetOKtoShowAds(false);
		Assert.False(ad.okToShowAdMob);
	}
}
