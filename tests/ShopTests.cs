/*
 * Drives the shop through clicks to check buying, selecting, levelling up and how level-ups lapse.
 * Each shop start is a first start that sets the coin balance, then a restart into Shop that keeps
 * it. Level-up ages are set by writing a start time in seconds some amount in the past. A level-up
 * holds while its age is under SixHours.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Six hours is 21600 seconds; a level-up is held only while its age is below this, so 21598
	/// holds and 21599 does not.
	/// </summary>
	const int SixHours = 21599;

	// A shop opened with the given coins.
	static ShopManager Shop(int coins) {
		// Coins are credited on a first start, then Restart opens the shop with them kept.
		Host.Play("MainScreen");
		Unibiller.CreditBalance("Coin", coins);
		Host.Restart("Shop");
		return Host.Find<ShopManager>();
	}

	static Transform Card(string name) { return GameObject.Find("Scroll View").transform.Find(name); }
	/// <summary>
	/// Lock alpha 1 marks a locked card and 0 an unlocked one.
	/// </summary>
	static float LockAlpha(string card) { return Card(card).Find("Lock").GetComponent<UISprite>().alpha; }

	[Fact]
	public void BuyingTakesThePriceAndUnlocksTheCard() {
		ShopManager shop = Shop(500);
		Host.Do("click PlayerSheep");
		Assert.Equal("-480", shop.SelectedPlayerPrice);
		Assert.Equal("Sheep", shop.labelSelectedPlayerName.text);
		Assert.Equal(1f, LockAlpha("PlayerSheep"));
		// Cancel in the confirm dialog leaves the 500 coins untouched.
		Host.Do("click ButtonSelectLock");
		Assert.Equal("Do you really want to buy this?", Host.Popup());
		Host.Do("click Cancel");
		Assert.Equal(500m, Unibiller.GetCurrencyBalance("Coin"));

		string log = Host.Do("click ButtonSelectLock", "click OK");
		// 500 minus 480 leaves 20, and the sheep is appended to the history after the default goat
		// with a bar between.
		Assert.Equal(20m, Unibiller.GetCurrencyBalance("Coin"));
		Assert.Equal("PlayerMountainGoat|PlayerSheep", CryptoPlayerPrefs.GetString("PurchaseHistory"));
		Assert.Equal(0f, LockAlpha("PlayerSheep"));
		Assert.True(shop.buttonSelect.activeSelf);
		Assert.Contains("Analytics event purchasePlayer: player=4 index=2 coin_at=500", log);
		Assert.Contains("Achievement PURCHASE_PlayerSheep: 100%", Host.Capture(SocialManager.ShowAchievement));

		// The cat costs 600, more than the 20 left, so the dialog refuses.
		Host.Do("click PlayerCat", "click ButtonSelectLock");
		Assert.Equal("Not enough coins.", Host.Popup());
		// Selecting an owned animal saves it and returns to the menu.
		Host.Do("click OK", "click PlayerSheep", "click ButtonSelect", "wait 1");
		Assert.Equal("PlayerSheep", CryptoPlayerPrefs.GetString("SelectedPlayer"));
		Assert.Equal("MainScreen", Application.loadedLevelName);
	}

	[Fact]
	public void ACardShowsItsBoostPopUpEachTimeItIsChosen() {
		Shop(0);
		UIWidget popUp = Host.Find<PlayerInfoEffect>().GetComponent<UIWidget>();
		// Chosen twice to check that the boost pop-up shows again: fully visible after 1 s, gone 3
		// s later.
		for (int pick = 0; pick < 2; pick++) {
			Host.Do("click PlayerSheep", "wait 1");
			Assert.Equal(1f, popUp.alpha);
			Host.Do("wait 3");
			Assert.Equal(0f, popUp.alpha);
		}
	}

	[Fact]
	public void LevellingUpTakesThePriceAndLastsJustUnderSixHours() {
		ShopManager shop = Shop(100);
		// The goat's level-up costs 60, taking 100 to 40, and the countdown starts at 05:59:5x.
		Host.Do("click ButtonLevelUp", "click OK");
		Assert.Equal(40m, Unibiller.GetCurrencyBalance("Coin"));
		Assert.True(shop.buttonLevelUpRemaining.activeSelf);
		Assert.StartsWith("05:59:5", shop.SelectedPlayerLevelUpRemainingTime);
		Assert.StartsWith("Level 2", shop.labelSelectedPlayerDesc.text);
		Assert.NotNull(shop.anchorSelectedPlayer.GetComponentInChildren<ParticleSystem>());

		// The level-up carries into the game as level 2 with the goat's score boost.
		Host.Do("click ButtonBack", "wait 1", "click ButtonPlay", "wait 0.5");
		Assert.Equal(2, Global.player.playerLevel);
		Assert.True(Global.player.scoreBoost);
	}

	[Theory]
	[InlineData(SixHours - 1, true)]
	[InlineData(SixHours, false)]
	[InlineData(-60, false)]
	public void ALevelUpHoldsFromItsStartForJustUnderSixHours(int age, bool levelledUp) {
		Host.Play("Game");
		Player dog = PathologicalGames.PoolManager.Pools["Player"].Spawn("PlayerDog").GetComponent<Player>();
		PlayerInShop card = new GameObject("Card").AddComponent<PlayerInShop>();
		card.playerName = "PlayerDog";
		string key = Utils.GetPlayerLevelUpKey("PlayerDog");
		// The key is written again before the player check because the card check may remove a
		// lapsed key.
		CryptoPlayerPrefs.SetInt(key, Utils.GetSecondsSince20150613() - age);
		Assert.Equal(levelledUp, card.IsLeveledUp());
		CryptoPlayerPrefs.SetInt(key, Utils.GetSecondsSince20150613() - age);
		Assert.Equal(levelledUp, dog.IsLeveledUp());
		// an expired level-up is forgotten; one that starts in the future is kept
		Assert.Equal(age < SixHours, CryptoPlayerPrefs.HasKey(key));
	}

	[Fact]
	public void TheShopCountsTheLevelUpDownAndLetsItLapse() {
		Host.Play("MainScreen");
		string key = Utils.GetPlayerLevelUpKey(Global.DefaultPlayerName);
		// Thirty seconds before the lapse, the shop shows under a minute left and keeps the
		// countdown button.
		CryptoPlayerPrefs.SetInt(key, Utils.GetSecondsSince20150613() - (SixHours - 30));
		ShopManager shop = Open();
		Assert.StartsWith("00:00:", shop.SelectedPlayerLevelUpRemainingTime);
		Assert.True(shop.buttonLevelUpRemaining.activeSelf);

		CryptoPlayerPrefs.SetInt(key, Utils.GetSecondsSince20150613() - SixHours);
		// At exactly SixHours the countdown reads zero, the key is removed, and the level-up
		// button returns.
		shop = Open();
		Assert.Equal("00:00:00", shop.SelectedPlayerLevelUpRemainingTime);
		Assert.False(CryptoPlayerPrefs.HasKey(key));
		Assert.True(shop.buttonLevelUp.activeSelf);
		Assert.False(shop.buttonLevelUpRemaining.activeSelf);
		Host.Do("click " + Global.DefaultPlayerName);
		Assert.DoesNotContain("Level 2", shop.labelSelectedPlayerDesc.text);
		Assert.True(shop.buttonLevelUp.activeSelf);
	}

	/// <summary>
	/// Restarts into the shop keeping saved preferences.
	/// </summary>
	static ShopManager Open() {
		Host.Restart("Shop");
		return Host.Find<ShopManager>();
	}

	[Fact]
	public void ThePurchaseHistoryIgnoresBlanksAndRepeats() {
		Host.Play("MainScreen");
		// The history has a blank entry, a repeat, an empty entry and a trailing space; the cat
		// and dog unlock, while the goat, absent here, stays locked.
		CryptoPlayerPrefs.SetString("PurchaseHistory", "PlayerCat| |PlayerCat||PlayerDog ");
		Open();
		Assert.Equal(0f, LockAlpha("PlayerCat"));
		Assert.Equal(0f, LockAlpha("PlayerDog"));
		Assert.Equal(1f, LockAlpha("PlayerMountainGoat"));
		Assert.Equal(1f, LockAlpha("PlayerSheep"));
	}

	[Fact]
	public void EachCardHasItsPriceAndLevelUpPrice() {
		Host.Play("Shop");
		ShopManager shop = Host.Find<ShopManager>();
		string prices = string.Empty;
		// Names are visited in Scenes.PlayerNames order; each price and level-up price prints with
		// a leading minus, except the goat's price, which prints as 0.
		foreach (string name in Scenes.PlayerNames) {
			Host.Do("click " + name);
			prices += name + shop.SelectedPlayerPrice + shop.SelectedPlayerLevelUpPrice + " ";
		}
		Assert.Equal("PlayerMountainGoat0-60 PlayerSheep-480-160 PlayerSheepBlack-480-160 PlayerCat-600-210 PlayerCatStripe-600-210 "
			+ "PlayerTurtle-260-120 PlayerMallardDuck-360-260 PlayerDuckWater-360-260 PlayerDachshund-360-210 PlayerDog-360-210 "
			+ "PlayerPig-480-400 PlayerYellowPig-480-400 PlayerReindeer-960-500 PlayerReindeerBrown-960-500 PlayerWoodHorse-2400-1000 ", prices);
	}
}
