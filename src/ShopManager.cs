/*
 * Runs the character shop screen: a scroll view of player cards, a rotating preview of the chosen
 * card, and buttons to buy, level up, select or leave. The coin balance lives in the Unibiller
 * currency "Coin". Owned players and level-up start times persist in CryptoPlayerPrefs, and
 * UpdatePurchaseHistory mirrors them into hsPurchaseHistory and htPlayerLevelUpTime. Clicks arrive
 * at ButtonClicked, which shows confirmation popups whose callbacks debit coins, record the
 * change, then rebuild the preview with PutPlayerToInfoStage. playerNameOnPanel names the current
 * card and is read by every price, level-up and exit path.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class ShopManager: MonoBehaviour {
	public Transform anchorSelectedPlayer;
	public UILabel labelSelectedPlayerName;
	public UILabel labelSelectedPlayerDesc;
	public GameObject buttonSelect;
	public GameObject buttonSelectLock;
	public GameObject buttonBack;
	public GameObject buttonLevelUp;
	public GameObject buttonLevelUpRemaining;

	public GameObject defaultPlayerOnPanel;

	public AudioClip audioPlayerSelected;		// audio clip for player selection.
	public AudioClip audioPurchase;				// audio clip for player purchased.

	public UIPanel popupWindow;
	public PlayerInfoEffect playerInfoEffect;

	public string CoinStr { get { return coin.ToString(); } }
	/// <summary>
	/// Shown as a cost: a nonzero price gets a minus sign, so 480 yields "-480", while a zero price
	/// yields "0".
	/// </summary>
	public string SelectedPlayerPrice { 
		get {
			int nPrice = RetrievePlayerPrice(playerNameOnPanel);
			return nPrice == 0 ? "0" : "-" + nPrice.ToString();
		}
	}
	public string SelectedPlayerLevelUpPrice {
		get{
			int nPrice = RetrievePlayerLevelUpPrice(playerNameOnPanel);
			return nPrice == 0 ? "0" : "-" + nPrice.ToString();
		}
	}

	/// <summary>
	/// A level-up lasts 21599 seconds, the TimeSpan's 21599.999 truncated. For example, bought at
	/// 1000 and read at 1500 leaves 1000 + 21599 - 1500 = 21099, shown as "05:51:39". A clock
	/// earlier than the stored time, an elapsed window or no entry all call LevelUpExpired, which
	/// deletes the saved key and swaps the buttons, so reading this property can change state.
	/// </summary>
	public string SelectedPlayerLevelUpRemainingTime {
		get {
			if (htPlayerLevelUpTime.ContainsKey(playerNameOnPanel)) {
				int nPurchaseTime = htPlayerLevelUpTime[playerNameOnPanel];
				int nNow = Utils.GetSecondsSince20150613();
				TimeSpan t = new TimeSpan(0, 5, 59, 59, 999);
				int nTotalTime = (int)t.TotalSeconds;

				if (nNow < nPurchaseTime) {
					LevelUpExpired(playerNameOnPanel);
					return "00:00:00";
				}
				else if (nNow - nPurchaseTime >= nTotalTime) {
					LevelUpExpired(playerNameOnPanel);
					return "00:00:00";
				}
				else {
					int nT = nPurchaseTime + nTotalTime - nNow;
					return TimeSpan.FromSeconds(nT).ToString();
				}
			}
			else {
				LevelUpExpired(playerNameOnPanel);
				return "00:00:00";
			}
		}
	}

	private GameObject playerOnPanel;

	/// <summary>
	/// Name of the card currently previewed; it is empty after PutPlayerToInfoStage is given null.
	/// </summary>
	private string playerNameOnPanel = string.Empty;
	/// <summary>
	/// Owned player names; entries are only ever added here, never removed.
	/// </summary>
	private HashSet<string> hsPurchaseHistory = new HashSet<string>();
	/// <summary>
	/// Maps a player name to its level-up start time, on the same seconds scale that LevelUpPlayer
	/// writes.
	/// </summary>
	private Dictionary<string, int> htPlayerLevelUpTime = new Dictionary<string, int>();
	/// <summary>
	/// Set once an exit coroutine starts so that further clicks are ignored; InitShop clears it.
	/// </summary>
	private bool bAboutToExit;
	private int coin;
	/// <summary>
	/// Kept so that OnDestroy can unsubscribe the same delegate that Start added.
	/// </summary>
	private Action<UnibillState> onBillerReady;

	void Awake() {
		Time.timeScale = 1.0f;
		bAboutToExit = false;
	}

	void OnEnable() {
		Time.timeScale = 1.0f;
		// Runs on every enable, so the shop is rebuilt each time it is shown, and again from
		// Start's callback once billing reports success.
		InitShop();
	}
	
	// Use this for initialization
	void Start () {
		if (!Unibiller.Initialised) {
			// The handler is subscribed before Initialise is called, and only a successful state
			// rebuilds the shop.
			Unibiller.onBillerReady += onBillerReady = (state) => {
				if (state == UnibillState.SUCCESS) {
					Debug.Log(Unibiller.AllPurchasableItems.Length + " purchasable items");
					InitShop();
				}
			};
			
			Unibiller.Initialise(null);
		}
	}

	void OnDestroy() {
		Unibiller.onBillerReady -= onBillerReady;
	}

	void InitShop() {
		coin = (int)Unibiller.GetCurrencyBalance("Coin");

		UpdatePurchaseHistory();
		// With no saved selection, the inspector's default object supplies the name. The field is
		// then replaced by the scroll-view card of that name, which must exist.
		string playerNameInInit = (Global.selectedPlayerName == string.Empty) ? defaultPlayerOnPanel.name : Global.selectedPlayerName;
		defaultPlayerOnPanel = GetPlayerOnPanelFromName(playerNameInInit);

		int nDefaultPlayerPrice = RetrievePlayerPrice(playerNameInInit);
		PutPlayerToInfoStage(defaultPlayerOnPanel, nDefaultPlayerPrice);
		bAboutToExit = false;
	}

	// Update is called once per frame
	void Update () {
		// The anchor turns 15 degrees per second around Y. While time is paused, deltaTime is
		// zero, so a fixed 0.3 degrees per frame keeps it turning.
		if (playerOnPanel != null) {
			if (Time.timeScale > 0.0f) {
				anchorSelectedPlayer.transform.Rotate(new Vector3(0, 1, 0) * Time.deltaTime * 15);
			} else {
				anchorSelectedPlayer.transform.Rotate(new Vector3(0, 1, 0) * 0.02f * 15);
			}
		}
	}

	/// <summary>
	/// Rebuilds in-memory ownership from the '|'-separated "PurchaseHistory" string, such as
	/// "PlayerMountainGoat|PlayerSheep". A missing key is seeded with PlayerMountainGoat. Entries
	/// are trimmed, blanks are skipped, and each owned name's level-up key refreshes
	/// htPlayerLevelUpTime.
	/// </summary>
	void UpdatePurchaseHistory() {
		string strPurchaseHistory = string.Empty;
		if (CryptoPlayerPrefs.HasKey("PurchaseHistory")) {
			strPurchaseHistory = CryptoPlayerPrefs.GetString("PurchaseHistory");
		} else {
			strPurchaseHistory = "PlayerMountainGoat";
			CryptoPlayerPrefs.SetString("PurchaseHistory", strPurchaseHistory);
		}

		string[] arrPurchaseHistory = strPurchaseHistory.Split('|');
		for (int i = 0; i < arrPurchaseHistory.Length; ++i) {
			Debug.Log(arrPurchaseHistory[i]);
			if (arrPurchaseHistory[i].Trim() == string.Empty)
				continue;

			string playerNamePurchased = arrPurchaseHistory[i].Trim();
			if (!hsPurchaseHistory.Contains(playerNamePurchased)) {
				hsPurchaseHistory.Add(playerNamePurchased);
			}

			// Check if player is leveled up
			string playerLevelupKey = Utils.GetPlayerLevelUpKey(playerNamePurchased);
			if (CryptoPlayerPrefs.HasKey(playerLevelupKey)) {
				int nPurchaseTime = CryptoPlayerPrefs.GetInt(playerLevelupKey);
				if (!htPlayerLevelUpTime.ContainsKey(playerNamePurchased)) {
					htPlayerLevelUpTime.Add(playerNamePurchased, nPurchaseTime);
				} else {
					htPlayerLevelUpTime[playerNamePurchased] = nPurchaseTime;
				}
			}
		}

		// Unlock purchased players
		int nTotalTypePlayerCnt = 0;
		int nPurchasedPlayerTypeCntInList = 0;
		bool bAllPlayersPurchased = false;
		
		// Each child of "Scroll View" is a card named after its player, with a "Lock" sprite child
		// that is hidden for owned cards.
		GameObject goSV = GameObject.Find("Scroll View");
		for (int i = 0; i < (goSV.transform).childCount; ++i) {
			Transform Card = (goSV.transform).GetChild(i);
			Transform Lock = Card.FindChild("Lock");
			var lockIcon = Lock.GetComponent<UISprite>();
			if (hsPurchaseHistory.Contains(Card.name)) {
				lockIcon.alpha = 0.0f;
				nPurchasedPlayerTypeCntInList++;
			} else {
				lockIcon.alpha = 1.0f;
				bAllPlayersPurchased = true;
			}

			nTotalTypePlayerCnt++;
		}

		// The flag is set when any card is still locked, so the report is sent only when every
		// card is owned, giving the owned count over the total card count as a percentage.
		if (!bAllPlayersPurchased) {
			SocialManager.ReportPurchase("ALL_ANIMALS", 100.0d * nPurchasedPlayerTypeCntInList / nTotalTypePlayerCnt);
		}
	}

	/// <summary>
	/// Appends the name to the stored history, so "PlayerMountainGoat" becomes
	/// "PlayerMountainGoat|PlayerSheep". It then reparses the history so the set and card locks
	/// update. Callers debit the coins before calling.
	/// </summary>
	void PurchasePlayer(string playerNamePurchased) {
		string strPurchaseHistory = CryptoPlayerPrefs.GetString("PurchaseHistory");
		if (strPurchaseHistory == string.Empty) {
			strPurchaseHistory = playerNamePurchased;
		} else {
			strPurchaseHistory = strPurchaseHistory + '|' + playerNamePurchased;
		}

		CryptoPlayerPrefs.SetString("PurchaseHistory", strPurchaseHistory);
		UpdatePurchaseHistory();

		Utils.PlayAudio(audioPurchase, "ShopEffects");

        SocialManager.ReportPurchase(playerNamePurchased);
	}

	/// <summary>
	/// Starts the level-up window by storing the current seconds count under the player's key.
	/// UpdatePurchaseHistory then loads that value into htPlayerLevelUpTime, where the
	/// remaining-time property counts down from it.
	/// </summary>
	void LevelUpPlayer(string playerNameLevelUp) {
		int nSecondsSince20150613 = Utils.GetSecondsSince20150613();
		CryptoPlayerPrefs.SetInt(Utils.GetPlayerLevelUpKey(playerNameLevelUp), nSecondsSince20150613);
		UpdatePurchaseHistory();

		Utils.PlayAudio(audioPurchase, "ShopEffects");
	}

	/// <summary>
	/// Clears both the saved key and the cached time, and shows the level-up button in place of the
	/// countdown.
	/// </summary>
	void LevelUpExpired(string playerNameLevelUp) {
		CryptoPlayerPrefs.DeleteKey(Utils.GetPlayerLevelUpKey(playerNameLevelUp));
		htPlayerLevelUpTime.Remove(playerNameLevelUp);
		buttonLevelUp.SetActive(true);
		buttonLevelUpRemaining.SetActive(false);
	}

	/// <summary>
	/// Looks up a card by its exact child name under "Scroll View"; the card must exist.
	/// </summary>
	GameObject GetPlayerOnPanelFromName(string name) {
		GameObject goSV = GameObject.Find("Scroll View");
		Transform t = goSV.transform.FindChild(name);

		return t.gameObject;
	}

	/// <summary>
	/// Purchase prices in coins by player name; unlisted names cost 0, as does PlayerMountainGoat.
	/// </summary>
	int RetrievePlayerPrice(string name) {
		decimal price = 0;
		switch(name) {
			case "PlayerMountainGoat":
				price = 0;
				break;
			case "PlayerSheep":
				price = 480;
				break;
			case "PlayerSheepBlack":
				price = 480;
				break;
			case "PlayerCat":
				price = 600;
				break;
			case "PlayerCatStripe":
				price = 600;
				break;
			case "PlayerTurtle":
				price = 260;
				break;
			case "PlayerMallardDuck":
				price = 360;
				break;
			case "PlayerDuckWater":
				price = 360;
				break;
			case "PlayerDachshund":
				price = 360;
				break;
			case "PlayerDog":
				price = 360;
				break;
			case "PlayerPig":
				price = 480;
				break;
			case "PlayerYellowPig":
				price = 480;
				break;
			case "PlayerReindeer":
				price = 960;
				break;
			case "PlayerReindeerBrown":
				price = 960;
				break;
			case "PlayerWoodHorse":
				price = 2400;
				break;
			default:
				price = 0;
				break;
		}

		return (int)price;
	}

	/// <summary>
	/// Level-up prices in coins by player name; unlisted names cost 0.
	/// </summary>
	int RetrievePlayerLevelUpPrice(string name) {
		decimal price = 0;
		switch(name) {
			case "PlayerMountainGoat":
				price = 60;
				break;
			case "PlayerSheep":
				price = 160;
				break;
			case "PlayerSheepBlack":
				price = 160;
				break;
			case "PlayerCat":
				price = 210;
				break;
			case "PlayerCatStripe":
				price = 210;
				break;
			case "PlayerTurtle":
				price = 120;
				break;
			case "PlayerMallardDuck":
				price = 260;
				break;
			case "PlayerDuckWater":
				price = 260;
				break;
			case "PlayerDog":
				price = 210;
				break;
			case "PlayerDachshund":
				price = 210;
				break;
			case "PlayerPig":
				price = 400;
				break;
			case "PlayerYellowPig":
				price = 400;
				break;
			case "PlayerReindeer":
				price = 500;
				break;
			case "PlayerReindeerBrown":
				price = 500;
				break;
			case "PlayerWoodHorse":
				price = 1000;
				break;
			default:
				price = 0;
				break;
		}
		
		return (int)price;
	}

	/// <summary>
	/// Replaces the preview with a copy of the card's model, then updates the labels and buttons
	/// for that card. A null sender only clears the preview and the current name.
	/// </summary>
	void PutPlayerToInfoStage(GameObject sender, int price) {
		if (playerOnPanel != null) {
			Destroy(playerOnPanel);
		}

		// When the buttonBack is pressed
		if (sender == null) {
			playerNameOnPanel = string.Empty;
			return;
		}

		playerNameOnPanel = sender.name;
		// The model is the card's first child, or the second child when the first is named
		// "Platform".
		Transform childTr = sender.transform.GetChild(0);

		// When positioned default player, sender is PlayerMountainGoat for which the first child must be 'platform'.
		if (childTr.name == "Platform") {
			childTr = sender.transform.GetChild(1);
		}
		var trObject = childTr.gameObject;

		// move temporarily player's platform rotation to zero to set the rotation of player only.
		Quaternion platformRot = anchorSelectedPlayer.parent.rotation;
		Quaternion rot = anchorSelectedPlayer.rotation;
		anchorSelectedPlayer.parent.rotation = Quaternion.identity;

		playerOnPanel = Instantiate(trObject, Vector3.zero, Quaternion.identity) as GameObject;
		playerOnPanel.transform.parent = anchorSelectedPlayer;
		playerOnPanel.transform.localPosition = Vector3.zero;
		playerOnPanel.transform.localScale = Vector3.one * 1.5f;
		playerOnPanel.transform.localRotation = Quaternion.identity;
		// Kinematic, so physics does not move the displayed copy.
		playerOnPanel.GetComponent<Rigidbody>().isKinematic = true;

		// recover rotation of player's platform and rotation of player.
		anchorSelectedPlayer.parent.rotation = platformRot;
		anchorSelectedPlayer.rotation = rot;

		// Localization keys are built from the card name: PlayerSheepName, and PlayerSheepDesc or
		// PlayerSheepDescLevel2 while a level-up is active.
		labelSelectedPlayerName.text = Localization.Get(sender.name + "Name");

		if (htPlayerLevelUpTime.ContainsKey(playerNameOnPanel)) {
			labelSelectedPlayerDesc.text = Localization.Get(sender.name + "DescLevel2");
		} else {
			labelSelectedPlayerDesc.text = Localization.Get(sender.name + "Desc");
		}

		// When an effect panel is set, the copy must carry a PlayerInShop component.
		if (playerInfoEffect != null) {
			PlayerInShop playerComponent = playerOnPanel.GetComponent<PlayerInShop>();
			playerInfoEffect.Run(playerComponent.bufEffectName, playerNameOnPanel);
		}
		
		bool bIsPurchased = false;
		if (hsPurchaseHistory.Contains(playerNameOnPanel)) {
			buttonSelect.SetActive(true);
			buttonSelectLock.SetActive(false);

			// The back button's anchors follow whichever select button is shown, with offsets
			// matched to that button.
			UIWidget ButtonBackWidget = buttonBack.GetComponent<UIWidget>();
			ButtonBackWidget.topAnchor.target = buttonSelect.transform;
			ButtonBackWidget.topAnchor.absolute = -18;
			ButtonBackWidget.bottomAnchor.target = buttonSelect.transform; 
			ButtonBackWidget.bottomAnchor.absolute = -94;

			bIsPurchased = true;
		} else {
			buttonSelect.SetActive(false);
			buttonSelectLock.SetActive(true);

			UIWidget ButtonBackWidget = buttonBack.GetComponent<UIWidget>();
			ButtonBackWidget.topAnchor.target = buttonSelectLock.transform;
			ButtonBackWidget.topAnchor.absolute = -60;
			ButtonBackWidget.bottomAnchor.target = buttonSelectLock.transform; 
			ButtonBackWidget.bottomAnchor.absolute = -136;

			bIsPurchased = false;
		}


		// LevelUp Button activate
		if (htPlayerLevelUpTime.ContainsKey(playerNameOnPanel)) {
			buttonLevelUp.SetActive(false);
			buttonLevelUpRemaining.SetActive(true);
		} else {
			if (bIsPurchased) {
				buttonLevelUp.SetActive(true);
				buttonLevelUpRemaining.SetActive(false);
			} else {
				buttonLevelUp.SetActive(false);
				buttonLevelUpRemaining.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Routes each shop click by the sender's tag. Once bAboutToExit is set, clicks do nothing
	/// until InitShop runs.
	/// </summary>
	public void ButtonClicked(GameObject sender) {
		Debug.Log("Clicked " + sender.name);
		if (bAboutToExit)
			return;
		
		if (sender.tag == "Player") {
			AudioSource audioSrc = GetComponent<AudioSource>();
			if (audioSrc != null) {
				audioSrc.clip = audioPlayerSelected;
				audioSrc.Play();
			}

			int price = RetrievePlayerPrice(sender.name);
			PutPlayerToInfoStage(sender, price);
		} else if (sender.tag == "ButtonOK") {
			// click back...
			Debug.Log(playerNameOnPanel);
			bAboutToExit = true;
			if (playerNameOnPanel != Global.selectedPlayerName) {
				StartCoroutine(OnClickOK(false));
			}
			else {
				StartCoroutine(OnClickOK(false));
			}
		} else if (sender.tag == "ButtonOKLocked") {
			Debug.Log(playerNameOnPanel);
			int price = RetrievePlayerPrice(playerNameOnPanel);
			// The balance is fetched again so the check uses the current value; the popup's
			// callback performs the actual debit.
			coin = (int)Unibiller.GetCurrencyBalance("Coin");
			if (price > coin) {
				PopupWindow pw = popupWindow.GetComponent<PopupWindow>();
				pw.ShowDialog(Localization.Get("InsufficientMoney"), "popupCoin01");
			} else {
				PopupWindow pw = popupWindow.GetComponent<PopupWindow>();
				pw.ShowDialog(Localization.Get("ReallyWantToPurchase"), "popupCoin01", true, false, PurchaseDialogResult);
			}
		} else if (sender.tag == "ButtonBack") {
			// click back...
			bAboutToExit = true;
			StartCoroutine(OnClickBack());
		} else if (sender.tag == "ButtonLevelUp") {
			int price = RetrievePlayerLevelUpPrice(playerNameOnPanel);
			coin = (int)Unibiller.GetCurrencyBalance("Coin");
			if (price > coin) {
				PopupWindow pw = popupWindow.GetComponent<PopupWindow>();
				pw.ShowDialog(Localization.Get("InsufficientMoney"), "popupCoin01");
			} else {
				PopupWindow pw = popupWindow.GetComponent<PopupWindow>();
				pw.ShowDialog(Localization.Get("ReallyWantToPurchase"), "popupCoin01", true, false, LevelUpDialogResult);
			}
		}
	}

	/// <summary>
	/// Runs from the confirmation popup. The debit can still fail, which shows the
	/// insufficient-money dialog. Analytics receives the balance before the debit: with 1000 coins
	/// and a price of 480, coin becomes 520 and 1000 is sent. Rebuilding the stage then shows the
	/// card as owned.
	/// </summary>
	void PurchaseDialogResult(bool bOK) {
		if (bOK) {
			int price = RetrievePlayerPrice(playerNameOnPanel);
			bool success = Unibiller.DebitBalance("Coin", price);
			if (!success) {
				PopupWindow pw = popupWindow.GetComponent<PopupWindow>();
				pw.ShowDialog(Localization.Get("InsufficientMoney"), "popupCoin01");
				return;
			}

			coin = (int)Unibiller.GetCurrencyBalance("Coin");

			PurchasePlayer(playerNameOnPanel);

			GameAnalytics.SendPurchasePlayer(playerNameOnPanel, hsPurchaseHistory.Count, coin + price);

			PutPlayerToInfoStage(GetPlayerOnPanelFromName(playerNameOnPanel), price);
		}
	}

	/// <summary>
	/// Same flow for level-ups. LevelUpPlayer starts the timer before the preview is rebuilt, so
	/// the countdown button appears.
	/// </summary>
	void LevelUpDialogResult(bool bOK) {
		if (bOK) {
			int price = RetrievePlayerLevelUpPrice(playerNameOnPanel);
			bool success = Unibiller.DebitBalance("Coin", price);
			if (!success) {
				PopupWindow pw = popupWindow.GetComponent<PopupWindow>();
				pw.ShowDialog(Localization.Get("InsufficientMoney"), "popupCoin01");
				return;
			}

			coin = (int)Unibiller.GetCurrencyBalance("Coin");

			LevelUpPlayer(playerNameOnPanel);
			PutPlayerToInfoStage(GetPlayerOnPanelFromName(playerNameOnPanel), price);
		}
	}

	/// <summary>
	/// After half a second, swaps Global.previousLevel with the current scene index. It then calls
	/// SceneManager when that object exists, and otherwise loads the saved scene.
	/// </summary>
	IEnumerator OnClickBack() {
 		yield return new WaitForSeconds(0.5f);
 		int sceneToLoad = Global.previousLevel;
 		Global.previousLevel = Application.loadedLevel;

		GameObject goSceneManager = GameObject.Find("SceneManager");
		if (goSceneManager != null) {
			SceneManager sceneManager = goSceneManager.GetComponent<SceneManager>();
			sceneManager.SwitchToGame();
		} else {
			Application.LoadLevel(sceneToLoad);
		}
	}

	/// <summary>
	/// With bPurchased set, it waits in 0.1-second steps for the purchase sound to end. It then
	/// saves the previewed name as the selection in Global and under "SelectedPlayer" before
	/// loading the previous scene.
	/// </summary>
	IEnumerator OnClickOK(bool bPurchased) {
		if (bPurchased) {
			AudioSource src = Utils.PlayAudio(audioPurchase, "ShopEffects");
			yield return new WaitForSeconds(0.1f);
			while(src.isPlaying) {
				yield return new WaitForSeconds(0.1f);
			}
		}

		yield return new WaitForSeconds(0.5f);
		Global.selectedPlayerName = playerNameOnPanel;
		CryptoPlayerPrefs.SetString("SelectedPlayer", Global.selectedPlayerName);

		int sceneToLoad = Global.previousLevel;
		Global.previousLevel = Application.loadedLevel;

		Application.LoadLevel(sceneToLoad);
	}
}
