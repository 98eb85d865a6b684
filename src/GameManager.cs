/*
 * Runs one session of a side-scrolling platform game. Awake registers this instance in Global,
 * finds the scene objects and sizes the look-ahead distance from the camera. Start spawns or
 * reuses the player or players, points the cameras and parallax at them, and lays the first
 * platform. Each Update then spawns platforms ahead of the player and moves the scroll target, and
 * the counters last_platformX, platformSeq and lastPlatform must advance together. Game over,
 * continue, pause, ads and scene changes all work through Time.timeScale and the ReplayRecorder.
 * In network play the server spawns platforms from the furthest reported player position, and a
 * scrolled-out platform is despawned only when the trailing player reports it.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using CodeStage.AntiCheat.ObscuredTypes;
using ZKWCryptoPlayerPrefs;

public class GameManager : NetworkBehaviour {
	/// <summary>
	/// Time.timeScale used while playing. ContinueGame, Reincarnation and ResumeGameDelayed restore
	/// it after a game over or pause sets the scale to 0 or near 0.
	/// </summary>
	public const float GameTimeScale = 5f;
	/// <summary>
	/// World distance between consecutive platforms. SpawnPlatform divides a platform's x by it to
	/// get a step distance, so a platform at x = 40 counts as distance 10.
	/// </summary>
	public const float PlatformStep = 4f;
	public const float ScrollSpeed = 0.15f;					// in tile per second
	public const float ScrollTargetOffsetX = 1.5f;			// in tile unit

	public GameObject goAds;
	public Camera uiCamera;
	public SmoothTransformConstraint stcFollowerY;
	public AudioClip audioCoinDrop;
	public AudioClip audioButtonClick;

	/// <summary>
	/// Enabled only while a replay is being recorded: in Start when Everyplay supports recording,
	/// and again on continue. ShowGameOverReport disables it.
	/// </summary>
	public EveryplayThumbnailPoolCustom etpool;
	public bool bLocalMultiPlayer = false;
	public bool bNetworkPlayer;

	public bool bGamePaused = false;
	/// <summary>
	/// Counts paid continues in this run. GetCoinToContinue multiplies the price by numContinues +
	/// 1.
	/// </summary>
	public int numContinues = 0;

	public enum GameOverState {
		Nothing,
		ScrollOut,
		Enemy,
		FallDown,
		Continue
	}

	/// <summary>
	/// These read Global.gameManagerLocal rather than this instance, so in network play they show
	/// the local client's values.
	/// </summary>
	public string HighScoreStr { get { return Global.gameManagerLocal.highScore.ToString(); } }
	public string DistanceRecordStr { get { return Global.gameManagerLocal.distanceRecord.ToString(); } }
	public string ScoreStr { get { return Global.gameManagerLocal.score.ToString(); } }
	public string CoinStr { get { return Global.gameManagerLocal.coin.ToString(); } }

	public int adRewardCoin = 50;
	public string AdRewardCoin { get { return "+" + adRewardCoin.ToString(); } }

	public int freeGiftCoin = 10;
	public string FreeGiftCoinStr { get { return "+" + freeGiftCoin.ToString(); } }

	/// <summary>
	/// A zero price is shown as "0" rather than "-0". Any other price gets a leading minus sign.
	/// </summary>
	public string CoinToContinue { get {
		int coinToContinue = GetCoinToContinue();
		return coinToContinue == 0 ? "0" : "-" + coinToContinue.ToString();
	} }
	public string ComboCountStr { get { return Global.gameManagerLocal.comboCount == 0 ? "0" : "+" + Global.gameManagerLocal.comboCount.ToString(); } }

	/// <summary>
	/// Only the x coordinate is read or written. The scroll target keeps its y and z.
	/// </summary>
	public float ScrollPos {
		get { return trnScrollTarget.position.x; }
		set { trnScrollTarget.position = new Vector3(value, trnScrollTarget.position.y, trnScrollTarget.position.z); }
	}

	/// <summary>
	/// Platforms are spawned until the next one would lie more than this far beyond the reference
	/// x. Awake sets it.
	/// </summary>
	private float preGeneratePlatformWidth = 0f;
	/// <summary>
	/// The x of the most recently spawned platform. GenerateNextPlatform adds PlatformStep to it
	/// for the next candidate position.
	/// </summary>
	private float last_platformX = 0f;
	/// <summary>
	/// Sequence number given to the next platform. The first platform gets 0, and the value also
	/// decides item, step-10 flag and ghost spawning.
	/// </summary>
	private int platformSeq = 0;

	private SpawnPool poolPlatform;
	private SpawnPool poolEnemy;

	private Transform trnScrollTarget;
	private Transform trnScrollTarget2p;

	private GameObject player;
	private Player playerController;

	private GameObject player2p;
	private Player playerController2p;

	private Transform trnPlatforms;
	private Transform trnEnemies;
	private GameObject goButtonPause;

	private Platform lastPlatform;

	private UnityRandom urand;

	/// <summary>
	/// Draws platform prefab names using the weights set in InitRandomGenerators. It must be built
	/// before GenerateNextPlatform runs.
	/// </summary>
	private URandom.ShuffleBagCollection<string> bagPlatform;

	private NetworkClient networkClient;

	public bool bAutoBotPlayer = true;
	private AutoBotManager autoBotManager = new AutoBotManager();
	/// <summary>
	/// Candidate ghost prefabs. SpawnGhost skips the one that Utils.IsGhostOfPlayer matches to the
	/// current player.
	/// </summary>
	private readonly string[] ghostPrefabNames = {"AutoBotCat", "AutoBotCatStrip", "AutoBotDog", "AutoBotDachshund", "AutoBotMallardDuck", "AutoBotDuckWater", "AutoBotMountainGoat", "AutoBotPig", "AutoBotYellowPig", "AutoBotSheep", "AutoBotSheepBlack", "AutoBotTurtle", "AutoBotReindeer", "AutoBotReindeerBrown"};

	/// <summary>
	/// Server-side bookkeeping keyed by player instance id. It holds each player's latest platform
	/// sequence number and x, filled by SetPlayerPlatformSeq.
	/// </summary>
	private Dictionary<int, int> playerPlatformSeqNumList = new Dictionary<int, int>();
	private Dictionary<int, float> playerXList = new Dictionary<int, float>();
	/// <summary>
	/// Largest player x reported so far. It only grows and is reset only in Start, and it drives
	/// server-side platform generation.
	/// </summary>
	private float top_playerX = 0f;

	void Awake () {
		Global.bNetworkPlayer = bNetworkPlayer;
		Global.gameManager = this;

		Time.timeScale = GameTimeScale;

		etpool = GetComponent<EveryplayThumbnailPoolCustom>();
		// The shuffle-bag generator is seeded from the milliseconds since the game started.
		urand = new UnityRandom((int)(Time.realtimeSinceStartup * 1000f));

		// These lookups go by object name. If a named object is missing, Find returns null and the
		// .transform access throws.
		trnScrollTarget = GameObject.Find("ScrollTarget").transform;
		if (bLocalMultiPlayer) {
			trnScrollTarget2p = GameObject.Find("ScrollTarget_2p").transform;
		}
		trnPlatforms = GameObject.Find("Platforms").transform;
		trnEnemies = GameObject.Find("Enemies").transform;
		goAds = GameObject.Find ("Ads");
		goButtonPause = GameObject.Find("ButtonPause");

		// Converts the bottom-right screen pixel to world space at a depth equal to the camera's
		// distance from the z = 0 plane. Doubling that x gives the look-ahead: a right edge at x =
		// 6 yields 12 units, or three PlatformSteps.
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, 0f, -Camera.main.transform.position.z));
		preGeneratePlatformWidth = pos.x * 2;
		if (bLocalMultiPlayer) {
			// Split-screen play uses a fixed look-ahead instead of one camera's width.
			preGeneratePlatformWidth = 200f;
		}
	}

	void Start () {
		Global.isPlaying = true;
		if (!bNetworkPlayer) {
			// Local multiplayer spawns a fixed prefab. Otherwise SpawnPlayer() reuses an existing
			// player or picks the selected or a random one.
			player = bLocalMultiPlayer ? SpawnPlayer("PlayerMountainGoat") : SpawnPlayer();
			playerController = player.GetComponent<Player>();
			playerController.SetGlobal();

			if (bLocalMultiPlayer) {
				playerController.cameraRegion = Camera.main;

				player2p = bLocalMultiPlayer ? SpawnPlayer("PlayerMountainGoat") : SpawnPlayer();
				// The second player gets its own layer, and the second camera uses its own scroll
				// target for x and player2p for y.
				Utils.SetLayerRecursively(player2p, LayerMask.NameToLayer("Player2p"));
				playerController2p = player2p.GetComponent<Player>();
				playerController2p.SetGlobal();
				GameObject go = GameObject.Find("Main Camera_2p");
				playerController2p.cameraRegion = go.GetComponent<Camera>();

				SetCameraFollowTargets(playerController2p.cameraRegion, trnScrollTarget2p.FindChild("OffsetedTarget"), player2p.transform);
			}

			SetCameraFollowTargets(Camera.main, trnScrollTarget.FindChild("OffsetedTarget"), player.transform);

			SetParallaxPlayer(player);
		}
		else {
			// Camera constraints are set in OnClientAddPlayer()
		}

		// Both pools are looked up by name here, before SpawnPlatform and SpawnEnemy are first
		// used below.
		poolPlatform = PoolManager.Pools["Platform"];
		poolEnemy = PoolManager.Pools["Enemy"];

		if (bAutoBotPlayer) {
			autoBotManager.InitAutobots();
		}

		// The shuffle bag must exist before Update calls GenerateNextPlatform.
		InitRandomGenerators();

		platformSeq = 0;
		// The first platform sits at x = 0 with sequence 0. It gets no items or step-10 flag
		// because those checks require platformSeq > 0.
		SpawnPlatform(0f, "Platform");

		numContinues = 0;

		// Start a replay recording session
		ReplayRecorder rr = GetComponent<ReplayRecorder> ();
		rr.StartRecording ();
		if (Everyplay.IsSupported () && Everyplay.IsRecordingSupported()) {
			etpool.enabled = true;
		}

		if (goAds != null) {
			GameAd ad = goAds.GetComponent<GameAd> ();
			if (ad != null) {
				ad.ResetShownState ();
				Global.gameManagerLocal.bAlreadyWatchedAdsInThisGame = false;
			}
		}

		bGamePaused = false;

		// Clears state left from an earlier run, since Global and the dictionaries outlive a level
		// reload only through Global.
		Global.htGhost.Clear();
		playerPlatformSeqNumList.Clear();
		playerXList.Clear();
		top_playerX = 0f;
	}

	/// <summary>
	/// Only controller id 0 gets a player. The camera follows the scroll target of the local game
	/// manager held in Global, not this instance's.
	/// </summary>
	void OnClientAddPlayer(NetworkMessage netMsg) {
		NetworkSystem.AddPlayerMessage msg = netMsg.ReadMessage<NetworkSystem.AddPlayerMessage>();

		if (msg.playerControllerId == 0) {
			player = SpawnPlayer();
			player.AddComponent<TANetworkPlayer>();
			playerController = player.GetComponent<Player>();

			SetCameraFollowTargets(Camera.main, Global.gameManagerLocal.trnScrollTarget.FindChild("OffsetedTarget"), player.transform);
			SetParallaxPlayer(player);

			NetworkServer.AddPlayerForConnection(netMsg.conn, player, msg.playerControllerId);
		}
	}

	/// <summary>
	/// Server-side counterpart of the local player setup. It spawns and wires the player, then
	/// registers it with the connection.
	/// </summary>
	public void SpawnPlayerForNetworkPlay(NetworkConnection conn, short playerControllerId) {
		player = SpawnPlayer();
		playerController = player.GetComponent<Player>();

		SetCameraFollowTargets(Camera.main, trnScrollTarget.FindChild("OffsetedTarget"), player.transform);
		SetParallaxPlayer(player);

		NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
	}

	/// <summary>
	/// Used when the player object arrives from elsewhere, as in network play. Update does nothing
	/// until a player is set.
	/// </summary>
	public void SetPlayer(GameObject goPlayer) {
		Debug.Log("SetPlayer: " + goPlayer.GetComponent<Player>().playerName);
		player = goPlayer;
		playerController = player.GetComponent<Player>();
	}

	void Update () {
		if (player == null) {
			Debug.Log("this.player == null");
			return;
		}

		if (bLocalMultiPlayer) {
			// Split-screen play overrides the difficulty every frame, which makes the eagle chance
			// in GenerateNextPlatform 37.5%.
			Global.difficultyValue = 0.75f;
		}

		// Locally the player's own x drives generation and scrolling. In network play only the
		// server generates, from top_playerX, and this branch does not scroll.
		if (!bNetworkPlayer) {
			float playerX = player.transform.position.x;
			GenerateNextPlatform(playerX);
			Scroll(playerX);
		}

		else {
			GenerateNextPlatformFromServer();
		}
	}

	/// <summary>
	/// Keeps the scroll target from ever lagging behind the player: it jumps to the player if
	/// passed, otherwise it creeps forward. At boost 1 it moves 0.15 units per scaled second, which
	/// is 0.75 per real second at timeScale 5.
	/// </summary>
	private void Scroll (float playerX) {
		float X = trnScrollTarget.position.x;
		if (X < playerX) {
			// Snap scrollTarget position to player position
			trnScrollTarget.position = new Vector3(playerX, trnScrollTarget.position.y, trnScrollTarget.position.z);
		}
		else {
			// Scroll scrollTarget position as usual
			trnScrollTarget.position += new Vector3(ScrollSpeed * playerController.scrollSpeedBoost, 0f, 0f) * Time.deltaTime;
		}

		// for local player 2p(급조)
		if (bLocalMultiPlayer) {
			// The same rule is applied independently to the second player and its scroll target.
			float playerX2p = player2p.transform.position.x;
			float X2p = trnScrollTarget2p.position.x;
			if (X2p < playerX2p) {
				// Snap scrollTarget position to player position
				trnScrollTarget2p.position = new Vector3(playerX2p, trnScrollTarget2p.position.y, trnScrollTarget2p.position.z);
			}
			else {
				// Scroll scrollTarget position as usual
				trnScrollTarget2p.position += new Vector3(ScrollSpeed * playerController2p.scrollSpeedBoost, 0f, 0f) * Time.deltaTime;
			}

		}
	}

	/// <summary>
	/// The attribute and the explicit NetworkServer.active check both keep clients from spawning
	/// platforms.
	/// </summary>
	[ServerCallback]
	private void GenerateNextPlatformFromServer() {
		if (!NetworkServer.active) {
			return;
		}

		GenerateNextPlatform(top_playerX);
	}

	private void GenerateNextPlatform(float player_x) {
		// At most one platform is spawned per call. With last_platformX = 40 and a 12-unit
		// look-ahead, player x 30 gives 44 > 42 and no spawn, while player x 32 gives 44 <= 44 and
		// a spawn.
		float next_platform_x = last_platformX + GameManager.PlatformStep;

		if (next_platform_x <= player_x + preGeneratePlatformWidth) {
			string prefabName = bagPlatform.Next();

			SpawnPlatform(next_platform_x, prefabName);

			// Advanced only after spawning, so the next call tests the following slot.
			last_platformX = next_platform_x;

			// The chance is a percentage: difficulty 1 gives a 50% chance of an eagle per
			// platform.
			float p = Global.difficultyValue * 50f;
			if (UnityEngine.Random.Range(0f, 100f) <= p) {
				// spawn enemy
				Transform eagle = SpawnEnemy(next_platform_x + 2f, "Eagle");
				// lastPlatform already refers to the platform just spawned, because SpawnPlatform
				// updates it before returning.
				lastPlatform.nextEnemy = eagle;
			}
		}
	}

	private void InitRandomGenerators() {
		// The weights add up to 100 and set how often each platform prefab is drawn by
		// bagPlatform.Next().
		Dictionary<string, int> htTemp = new Dictionary<string, int>();
		htTemp.Add("PlatformMoving", 50);
		htTemp.Add("PlatformMovingRandom", 20);
		htTemp.Add("PlatformNeedle", 10);
		htTemp.Add("PlatformMovingSmall", 20);

		bagPlatform = urand.ShuffleBag(htTemp);
	}

	/// <summary>
	/// A constraint that drives x gets targetX, and one that drives y gets targetY. If one
	/// constraint drives both, the y assignment wins because it comes second. Passing null detaches
	/// the camera, and stcFollowerY remembers the last y constraint.
	/// </summary>
	public void SetCameraFollowTargets(Camera cam, Transform targetX, Transform targetY) {
		SmoothTransformConstraint[] cs = cam.GetComponents<SmoothTransformConstraint>();
		foreach (SmoothTransformConstraint c in cs) {
			if (c.outputPosX) {
				c.target = targetX;
			}
			if (c.outputPosY) {
				c.target = targetY;
				stcFollowerY = c;
			}
		}
	}

	/// <summary>
	/// Changes only the y-following constraints and leaves horizontal tracking untouched.
	/// </summary>
	public void SetCameraFollowTargetsY(Camera cam, Transform targetY) {
		SmoothTransformConstraint[] cs = cam.GetComponents<SmoothTransformConstraint>();
		foreach (SmoothTransformConstraint c in cs) {
			if (c.outputPosY) {
				c.target = targetY;
				stcFollowerY = c;
			}
		}
	}

	/// <summary>
	/// Finds the parallax object by name each call and hands it the player.
	/// </summary>
	public void SetParallaxPlayer(GameObject player) {
		GameObject go = GameObject.Find("Parallax");
		EZParallax parallax = go.GetComponent<EZParallax>();
		parallax.AssignPlayer(player, false);
	}

	public static GameObject SpawnPlayer() {
		return SpawnPlayer(string.Empty);
	}

	/// <summary>
	/// Resolution order: an explicit name, then the first active child of "Players" (reused and
	/// made global), then Global.selectedPlayerName, then a random pool prefab. Named spawns sit at
	/// local y 0.63, and the random pick sits at the origin.
	/// </summary>
	public static GameObject SpawnPlayer(string playerNameToSpawn) {
		SpawnPool pool = PoolManager.Pools["Player"];

		if (playerNameToSpawn != string.Empty) {
			Transform trnPlayer = pool.Spawn(playerNameToSpawn, Vector3.zero, Quaternion.identity);
			trnPlayer.localPosition = new Vector3(0f, 0.63f, 0f);
			return trnPlayer.gameObject;
		}

		// Check if there is a player object already exist on "Players"
		GameObject goPlayers = GameObject.Find("Players");
		if (goPlayers != null && goPlayers.transform.childCount > 0) {
			// Return the first player object in the "Players" GO
			for (int i=0; i<goPlayers.transform.childCount; i++) {
				Transform trnPlayer2 = goPlayers.transform.GetChild(i);
				if (trnPlayer2 != null && trnPlayer2.gameObject.activeSelf) {
					trnPlayer2.GetComponent<Player>().SetGlobal();
					return trnPlayer2.gameObject;
				}
			}
		}

		if (Global.selectedPlayerName != string.Empty) {
			Transform trnPlayer = pool.Spawn(Global.selectedPlayerName, Vector3.zero, Quaternion.identity);
			trnPlayer.localPosition = new Vector3(0f, 0.63f, 0f);
			return trnPlayer.gameObject;
		}
		else {
			// Randomly select one
			int rnd = Random.Range(0, pool.prefabs.Keys.Count);

			// LINQ.Take()은 지원하지 않기 때문에 Enumerator 사용해야 함
			System.Collections.IEnumerator e = pool.prefabs.GetEnumerator();
			string prefabName = string.Empty;
			int j = 0;
			while (e.MoveNext()) {
				if (j >= rnd) {
					KeyValuePair<string, Transform> kv = (KeyValuePair<string, Transform>)e.Current;
					prefabName = kv.Key;
					break;
				}
				j++;
			}
			Debug.Log("Player: " + prefabName);
			Transform trnPlayer = pool.Spawn(prefabName, Vector3.zero, Quaternion.identity);
			trnPlayer.transform.localPosition = Vector3.zero;

			return trnPlayer.gameObject;
		}
	}

	private void SpawnPlatform(float next_platform_x, string platformPrefabName) {
		Transform trnPlatform = poolPlatform.Spawn(platformPrefabName, new Vector3(next_platform_x, 0, 0), Quaternion.identity, trnPlatforms);

		Transform trnCoin = null;
		Transform trnSkipSpring = null;
		Transform trnItemQuestion = null;
		Transform trnFlagRecord = null;
		Transform trnFlagStep10 = null;

		// Items are never placed on the first platform or in split-screen play.
		if (platformSeq > 0 && !bLocalMultiPlayer) {
			// filteredGainRate is the percent chance that a platform gets any item at all. The
			// three rates then split that item among coin, spring and question item, and they sum
			// to 100.
			float filteredGainRate = Global.difficultyValue * 15f;	// 팩터, 15%를 기본으로 한다
			float coinRate = 70f;
			float skipSpringRate = 20f;
			float itemRate = 10f;

			// These are fractions, not percents. At difficulty 1, gold covers 0 to 0.05, silver
			// 0.05 to 0.3 and bronze the rest.
			float chanceOfCoinGold = Global.difficultyValue * 0.05f;
			float chanceOfCoinSilver = Global.difficultyValue * 0.3f;

			// Money boost raises the item chance and rescales the split back to 100. At difficulty
			// 1: f = 15, item chance 30, raw rates 25.5 / 3 / 1.5 sum to 30, and scaling by 100/30
			// gives 85 / 10 / 5.
			if (playerController.moneyBoost) {
				float factorBoost = 15f;

				float f = filteredGainRate;
				filteredGainRate += factorBoost;
				coinRate = f * coinRate * 0.01f + factorBoost;
				skipSpringRate = f * skipSpringRate * 0.01f;
				itemRate = f * itemRate * 0.01f;
				float sum = 100f / (coinRate + skipSpringRate + itemRate);
				coinRate *= sum;
				skipSpringRate *= sum;
				itemRate *= sum;

				chanceOfCoinGold = Global.difficultyValue * 0.07f;
				chanceOfCoinSilver = Global.difficultyValue * 0.4f;
			}

			// The roll is scaled by 100 so that it can be compared with the percentage rates.
			float rndAppearItemOnPlatform = urand.Value() * 100f;
			if (rndAppearItemOnPlatform <= filteredGainRate) {
				float rndItemType = urand.Value() * 100f;
				if (rndItemType <= coinRate) {
					float rndCoinType = urand.Value();
					string s = string.Empty;
					// Gold is tested first, so silver only takes rolls above the gold threshold.
					if (rndCoinType <= chanceOfCoinGold) {
						s = "CoinGold";
					}
					else if (rndCoinType <= chanceOfCoinSilver) {
						s = "CoinSilver";
					}
					else {
						s = "CoinBronze";
					}

					// Items are parented to the platform so that they move with it and go back to
					// the pool under it.
					trnCoin = poolPlatform.Spawn(s, new Vector3(next_platform_x, 0.25f, 0), Quaternion.identity, trnPlatform);
				}
				else if (rndItemType <= coinRate + skipSpringRate) {
					trnSkipSpring = poolPlatform.Spawn("SkipSpring", new Vector3(next_platform_x, 0f, 0), Quaternion.identity, trnPlatform);
				}
				else {
					trnItemQuestion = poolPlatform.Spawn("ItemQuestion", new Vector3(next_platform_x, 0f, 0), Quaternion.identity, trnPlatform);
				}
			}
		}

		// Links the platforms into a forward chain through nextPlatform.
		if (lastPlatform != null) {
			lastPlatform.nextPlatform = trnPlatform;
		}

		// 신기록 깃발
		if (!bLocalMultiPlayer) {
			// Converts x to a step count and plants the record flag on the platform matching the
			// stored distance record. A record of 25 puts the flag on the platform at x = 100, and
			// a record of 0 gets no flag.
			int distance = Mathf.RoundToInt (next_platform_x / GameManager.PlatformStep);
			if (distance == Global.gameManagerLocal.distanceRecord && distance > 0) {
				trnFlagRecord = poolPlatform.Spawn("FlagRecord", trnPlatform.position, Quaternion.identity, trnPlatform);
			}
		}

		// 스텝 10 깃발
		if (platformSeq > 0 && platformSeq % 10 == 0) {
			trnFlagStep10 = poolPlatform.Spawn ("FlagStep10", trnPlatform.position, Quaternion.identity, trnPlatform);
			FlagTenth flagTenth = trnFlagStep10.GetComponent<FlagTenth> ();
			flagTenth.stepNum = platformSeq;
		}

		// Autobot 
		if (bAutoBotPlayer) {
			// A ghost appears on the platform whose sequence equals the step the autobot manager
			// asks for. The manager then prepares the next one.
			int stepForAutobot = autoBotManager.NextStepForAutobot();
			if (stepForAutobot > 0 && stepForAutobot == platformSeq) {
				// Ghost 출현
				float rankRatio = autoBotManager.GetRankRatio(stepForAutobot);
				SpawnGhost(trnPlatform.position, rankRatio);

				// AutoBot 초기화
				autoBotManager.PrepareNextAutobot();
			}
		}

		// Takes the current sequence before incrementing, so platform seqNum values run 0, 1, 2,
		// and so on.
		lastPlatform = trnPlatform.GetComponent<Platform>();
		lastPlatform.seqNum = platformSeq;
		platformSeq++;

		// Each pooled object is spawned on the network separately, including children parented to
		// the platform.
		if (bNetworkPlayer) {
			NetworkServer.Spawn(trnPlatform.gameObject);

			if (trnCoin) {
				NetworkServer.Spawn(trnCoin.gameObject);
			}
			if (trnSkipSpring) {
				NetworkServer.Spawn(trnSkipSpring.gameObject);
			}
			if (trnItemQuestion) {
				NetworkServer.Spawn(trnItemQuestion.gameObject);
			}
			if (trnFlagRecord) {
				NetworkServer.Spawn(trnFlagRecord.gameObject);
			}
			if (trnFlagStep10) {
				NetworkServer.Spawn(trnFlagStep10.gameObject);
			}
		}
	}

	/// <summary>
	/// Picks a random ghost other than the one matching the player. When a match is found at index
	/// i, it draws from one fewer slot and shifts draws at or above i up by one. With i = 3, a draw
	/// of 3 becomes 4 and a draw of 12 becomes 13, so index 3 is never chosen.
	/// </summary>
	private void SpawnGhost(Vector3 position, float rankRatio) {
		int i = -1;
		for (int k=0; k<ghostPrefabNames.Length; k++) {
			if (Utils.IsGhostOfPlayer(playerController.playerName, ghostPrefabNames[k])) {
				i = k;
				break;
			}
		}
		string ghostPlayerName = string.Empty;
		if (i >= 0) {
			int ghostIndex = Random.Range(0, ghostPrefabNames.Length - 1);
			if (ghostIndex >= i) {
				ghostIndex++;
			}
			ghostPlayerName = ghostPrefabNames[ghostIndex];
		}
		else {
			// With no match, any of the ghost names can be chosen, since the int Random.Range
			// excludes its upper bound.
			int ghostIndex = Random.Range(0, ghostPrefabNames.Length);
			ghostPlayerName = ghostPrefabNames[ghostIndex];
		}

		GameObject goCategoryAutoBot = GameObject.Find("Enemies");
		Transform trnGhost = poolEnemy.Spawn(ghostPlayerName, position, Quaternion.identity, goCategoryAutoBot.transform);
		// The ghost is placed at local y 0 and nudged 0.1 along z.
		trnGhost.localPosition = new Vector3(trnGhost.localPosition.x, 0f, trnGhost.localPosition.z + 0.1f);
		AutoBot autoBot = trnGhost.GetComponent<AutoBot>();
		autoBot.SetRank(rankRatio);
		// SpawnPlatform calls this before incrementing platformSeq, so this is the hosting
		// platform's sequence minus one.
		autoBot.numSteps = platformSeq - 1;
	}

	private Transform SpawnEnemy(float spawn_x, string enemyPrefabName) {
		Transform trnEnemy = poolEnemy.Spawn(enemyPrefabName, new Vector3(spawn_x, 0f, 0f), Quaternion.identity, trnEnemies);
		return trnEnemy;
	}

	/// <summary>
	/// A tiny non-zero time scale nearly freezes play, and clearing the y target stops the camera
	/// following the player vertically.
	/// </summary>
	public void PauseGameLikeGameOver () {
		Time.timeScale = 0.000001f;
		SetCameraFollowTargetsY(Camera.main, null);
	}

	/// <summary>
	/// Stops play, stores the records through CryptoPlayerPrefs, reports them, and picks the gift
	/// and ad rewards before the report panel appears.
	/// </summary>
	public void GameOver(GameOverState cause) {
		Global.isPlaying = false;
		Time.timeScale = 0.000001f;

		CryptoPlayerPrefs.SetInt("HighScore", Global.gameManagerLocal.highScore);
		CryptoPlayerPrefs.SetInt("DistanceRecord", Global.gameManagerLocal.distanceRecord);

		Global.gameManagerLocal.UpdateAndReportRecords(playerController);

		SetFreeGiftCoin();

		if (cause == GameOverState.FallDown) {
			// A fall moves the player to y -3.5 and deactivates it, then plays the shake effect
			// alongside the report delay.
			player.transform.position = new Vector3(player.transform.position.x, -3.5f, player.transform.position.z);
			player.SetActive(false);
			StartCoroutine(FallDownEffect());
			StartCoroutine(ShowGameOverReport());
		}
		else {
			StartCoroutine(ShowGameOverReport());
		}
	}

	private IEnumerator ShowGameOverReport() {
		// WaitForSeconds counts scaled time, so multiplying by the current scale (1e-6) makes the
		// wait about 0.5 real seconds.
		yield return new WaitForSeconds(0.5f * Time.timeScale);

		etpool.enabled = false;
		ReplayRecorder rr = GetComponent<ReplayRecorder>();
		rr.StopRecording ();
		rr.AddMetadata (Global.gameManagerLocal.score, Global.gameManagerLocal.distanceScore);

		// Show up game report
		ShowGameOverReportImmediately();
	}

	private void ShowGameOverReportImmediately() {
		// Time is fully stopped once the report shows. ContinueGame or a scene change resumes it.
		Time.timeScale = 0f;
		NGUITools.SetActive(panelReport.gameObject, true);
		ShowPauseButton(false);
	}

	public UIPanel panelReport;
	public UIPanel panelPause;
	public UIPanel popupWindow;
	
	private void SetFreeGiftCoin() {
		// Rounds score/5 upward: a score of 23 gives (23+4)/5 = 5, so the gift is 5 to 10
		// inclusive, capped at 25. A score of 0 gives 0.
		int div5 = (Global.gameManagerLocal.score + 4) / 5;

		int minCoin = div5;
		int maxCoin = div5 * 2;
		freeGiftCoin = Random.Range(minCoin, maxCoin + 1);
		if (freeGiftCoin > 25) {
			freeGiftCoin = 25;
		}

		// The ad reward comes from the chosen ad and is 0 without an ads object. Money boost at
		// player level 2 or above doubles it.
		adRewardCoin = (goAds == null) ? 0 : goAds.GetComponent<GameAd>().SelectAds ();

		// Money boost
		if (playerController.moneyBoost && playerController.playerLevel >= 2) {
			adRewardCoin *= 2;
		}
	}

	public bool IsAdStillValid () {
		return (goAds == null) ? false :  goAds.GetComponent<GameAd>().IsAdStillValid ();
	}

	/// <summary>
	/// After about 0.1 real seconds, plays the game-over sound and shakes the camera with
	/// ignoretimescale, because time is nearly frozen. It then detaches the camera from both
	/// targets.
	/// </summary>
	private IEnumerator FallDownEffect() {
		yield return new WaitForSeconds(0.1f * Time.timeScale);
		AudioSource audioSrcGameOver = GetComponent<AudioSource>();
		audioSrcGameOver.Play();
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("amount", new Vector3(0.25f, 0.25f, 0f), "time", 0.5f, "ignoretimescale", true));

		SetCameraFollowTargets(Camera.main, null, null);
	}

	private void ReloadLevel() {
		// Reloads the current scene, which runs Awake and Start again for a fresh run.
		Application.LoadLevelAsync(Application.loadedLevel);
	}

	public void ReplayGame() {
		if (Global.isPopupWindowOpened) {
			return;
		}

		// 광고 쓰던 버튼이라서 여기에 초기화 해 둠
		if (goAds != null) {
			GameAd ad = goAds.GetComponent<GameAd>();
			ad.Init();
		}

		StartCoroutine(ReplayGameDelayed());
	}

	/// <summary>
	/// yield null still resumes every frame at timeScale 0, so the wait lasts until the click sound
	/// finishes.
	/// </summary>
	private IEnumerator ReplayGameDelayed() {
		AudioSource audioSrc = Utils.PlayAudio(audioButtonClick);
		// 사운드가 끝날 때 까지 대기
		while (audioSrc.isPlaying) {
			yield return null;
		}
		ReloadLevel ();
	}

	public void BackToMenu() {
		if (Global.isPopupWindowOpened) {
			return;
		}
		StartCoroutine(LoadLevelMainScreenDelayed());
	}

	private IEnumerator LoadLevelMainScreenDelayed() {
		AudioSource audioSrc = Utils.PlayAudio(audioButtonClick);
		while (audioSrc.isPlaying) {
			yield return null;
		}
		LoadLevelMainScreen ();
	}

	/// <summary>
	/// Stores the current level index before leaving.
	/// </summary>
	private void LoadLevelMainScreen() {
		Global.previousLevel = Application.loadedLevel;
		Application.LoadLevel("MainScreen");
	}

	public void OpenShop() {
		if (Global.isPopupWindowOpened) {
			return;
		}
		StartCoroutine(LoadLevelShopDelayed());
	}

	private IEnumerator LoadLevelShopDelayed() {
		AudioSource audioSrc = Utils.PlayAudio(audioButtonClick);
		while (audioSrc.isPlaying) {
			yield return null;
		}
		LoadLevelShop ();
	}

	private void LoadLevelShop() {
		Global.previousLevel = Application.loadedLevel;
		GameObject go = GameObject.Find("SceneManager");
		SceneManager sm = go.GetComponent<SceneManager>();
		sm.SwitchToShop();
	}

	/// <summary>
	/// Adds the free gift coins and shows a dialog with the amount. Like the other buttons, it does
	/// nothing while a popup is open.
	/// </summary>
	public void RewardGift() {
		if (Global.isPopupWindowOpened) {
			return;
		}
		Global.gameManagerLocal.GetCoin(freeGiftCoin);
		PlayAudioCoinDrop();
		PopupWindow pw = popupWindow.GetComponent<PopupWindow>();
		string s = Localization.Get("CoinRewarded");
		pw.ShowDialog(string.Format(s, freeGiftCoin), "popupCoin01", false, true, null);
	}

	/// <summary>
	/// For Unity Ads, fades the panel in with a new TweenAlpha that ignores the time scale, because
	/// time is stopped on the report screen.
	/// </summary>
	public void WatchAds() {
		if (Global.isPopupWindowOpened) {
			return;
		}
		if (goAds == null) {
			return;
		}

		GameAd ad = goAds.GetComponent<GameAd> ();
		if (ad.adType == GameAd.AdType.UnityAds) {
			GameObject go = GameObject.Find("AdPanel");
			TweenAlpha ta = go.AddComponent<TweenAlpha>();
			ta.from = 0;
			ta.to = 1.0f;
			ta.duration = 0.5f;

			ta.ignoreTimeScale = true;

			ta.onFinished.Clear();
		}

		ad.SetOKtoShowAds(true);
	}

	/// <summary>
	/// Fades the panel back out for Unity Ads and grants adRewardCoin only when the ad finished.
	/// The game is marked as having watched an ad either way.
	/// </summary>
	public void AdsClosed(bool bFinished) {
		if (goAds == null) {
			return;
		}

		GameAd ad = goAds.GetComponent<GameAd> ();
		if (ad.adType == GameAd.AdType.UnityAds) {
			GameObject go = GameObject.Find("AdPanel");
			TweenAlpha ta = go.AddComponent<TweenAlpha>();
			ta.from = 1.0f;
			ta.to = 0f;
			ta.duration = 0.5f;

			ta.ignoreTimeScale = true;
		}

		ad.SetOKtoShowAds(false);

		if (bFinished) {
			Global.gameManagerLocal.GetCoin(adRewardCoin);
			PlayAudioCoinDrop();
			PopupWindow pw = popupWindow.GetComponent<PopupWindow>();
			string s = Localization.Get("CoinRewarded");
			pw.ShowDialog(string.Format(s, adRewardCoin), "popupCoin01", false, true, null);
		}
		Global.gameManagerLocal.bAlreadyWatchedAdsInThisGame = true;
	}

	public void EnableAds () {
		// Debug.Break pauses the editor's play mode before the ads object is activated.
		Debug.LogError("EnableAds");
		Debug.Break();
		goAds.SetActive(true);
	}

	public void AdsError() {
		PopupWindow pw = popupWindow.GetComponent<PopupWindow>();
		pw.ShowDialog("Error to Receive Ad!");
	}

	/// <summary>
	/// Plays the coin sound on a pooled "PlayAudio" object and despawns it after 1 second. It logs
	/// and returns if the spawn or its AudioSource is missing.
	/// </summary>
	private void PlayAudioCoinDrop() {
		SpawnPool pool = PoolManager.Pools["Effects"];
		Transform trnPlayAudio = pool.Spawn("PlayAudio", Vector3.zero, Quaternion.identity);
		if (trnPlayAudio == null) {
			Debug.Log("PlayAudioCoinDrop(): trnPlayAudio is null!!");
			return;
		}
		AudioSource audioSrc = trnPlayAudio.GetComponent<AudioSource>();
		if (audioSrc == null) {
			Debug.Log("PlayAudioCoinDrop(): audioSrc is null!!");
			return;
		}
		audioSrc.PlayOneShot(audioCoinDrop);
		pool.Despawn(trnPlayAudio, 1f);
	}

	/// <summary>
	/// Asks for confirmation only when the player can afford the price. Otherwise it shows an
	/// insufficient-money dialog.
	/// </summary>
	public void ContinueGame() {
		if (Global.isPopupWindowOpened) {
			return;
		}
		int coinToContinue = GetCoinToContinue();
		if (Global.gameManagerLocal.coin >= coinToContinue) {
			PopupWindow pw = popupWindow.GetComponent<PopupWindow>();
			string s = string.Format(Localization.Get("ReallyWantToContinue"), coinToContinue);
			pw.ShowDialog(s, "popupCoin01", true, false, new PopupWindow.DialogResult(ContinueGameDialogResult));
		}
		else {
			PopupWindow pw = popupWindow.GetComponent<PopupWindow>();
			pw.ShowDialog(Localization.Get("InsufficientMoney"), "popupCoin01");
		}
	}

	/// <summary>
	/// The price is recomputed here and taken both from the local coin count and through Unibiller.
	/// </summary>
	private void ContinueGameDialogResult(bool bOK) {
		if (bOK) {
			GameAnalytics.SendContinueGame(playerController.playerName, Global.gameManagerLocal.score, Global.gameManagerLocal.distanceScore, Global.gameManagerLocal.coin);
			int coinRequired = GetCoinToContinue();
			Global.gameManagerLocal.ConsumeCoin(coinRequired);
			Unibiller.DebitBalance("Coin", new decimal(coinRequired));

			NGUITools.SetActive(panelReport.gameObject, false);
			ShowPauseButton(true);

			// The player must be reactivated before Reincarnation, because a fall leaves it
			// inactive.
			player.SetActive(true);
			playerController.RefillLifeToMax();
			playerController.Reincarnation(GameManager.GameOverState.Continue);
			Time.timeScale = GameManager.GameTimeScale;

			// snap scroll position to player position
			float playerX = player.transform.position.x;
			// The scroll target snaps to the player again, so the player starts level with the
			// scroll target.
			trnScrollTarget.position = new Vector3(playerX, trnScrollTarget.position.y, trnScrollTarget.position.z);

			SetCameraFollowTargets(Camera.main, trnScrollTarget.FindChild("OffsetedTarget"), player.transform);

			if (goAds != null) {
				GameAd ad = goAds.GetComponent<GameAd> ();
				if (ad != null) {
					ad.ResetShownState ();
					Global.gameManagerLocal.bAlreadyWatchedAdsInThisGame = false;
				}
			}

			// Raises the price of the next continue.
			++numContinues;

			// Resume replay recording session
			ReplayRecorder rr = GetComponent<ReplayRecorder>();
			rr.StartRecording();
			etpool.enabled = true;
		}
	}

	/// <summary>
	/// In network play the gain goes to that player through its RPC. Locally it goes straight to
	/// the local game manager.
	/// </summary>
	public void GetScore(Player player, int gain) {
		if (bNetworkPlayer) {
			player.RpcGetScore(gain);
		}
		else {
			Global.gameManagerLocal.GetScore(gain);
		}
	}

	public void GetCoin(Player player, int value) {
		if (bNetworkPlayer) {
			player.RpcGetCoin(value);
		}
		else {
			Global.gameManagerLocal.GetCoin(value);
		}
	}
	
	/// <summary>
	/// Pauses only platforms under "Platforms" and characters under "Enemies". The player's tweens
	/// are paused separately by the callers.
	/// </summary>
	public void Pause() {
		Platform[] platforms = trnPlatforms.GetComponentsInChildren<Platform>();
		foreach (Platform platform in platforms) {
			platform.Pause();
		}

		Character[] characters = trnEnemies.GetComponentsInChildren<Character>();
		foreach (Character character in characters) {
			character.Pause();
		}
	}

	public void Resume() {
		Platform[] platforms = trnPlatforms.GetComponentsInChildren<Platform>();
		foreach (Platform platform in platforms) {
			platform.Resume();
		}

		Character[] characters = trnEnemies.GetComponentsInChildren<Character>();
		foreach (Character character in characters) {
			character.Resume();
		}
	}

	/// <summary>
	/// Realigns the scroll target and camera on the player and restarts play at the normal time
	/// scale.
	/// </summary>
	public void Reincarnation() {
		float playerX = player.transform.position.x;
		trnScrollTarget.position = new Vector3(playerX, trnScrollTarget.position.y, trnScrollTarget.position.z);

		SetCameraFollowTargets(Camera.main, trnScrollTarget.FindChild("OffsetedTarget"), player.transform);
		
		Time.timeScale = GameTimeScale;
		Global.isPlaying = true;
	}

	private int GetCoinToContinue() {
		// Price grows with distance and with each continue: distance 30 costs 60 the first time
		// and 120 the second.
		return Global.gameManagerLocal.distanceScore * 2 * (numContinues + 1);
	}

	public void AlignAllPlatforms() {
		Platform[] platforms = trnPlatforms.GetComponentsInChildren<Platform>();
		foreach (Platform platform in platforms) {
			platform.AlignToVCenter();
		}
	}

	/// <summary>
	/// Ignored when not playing or already paused. OnApplicationFocus depends on that, since it can
	/// call this repeatedly.
	/// </summary>
	public void PauseGame() {
		if (!Global.isPlaying) {
			return;
		}

		if (bGamePaused) {
			return;
		}

		ReplayRecorder rr = GetComponent<ReplayRecorder>();
		rr.PauseRecording();

		Pause();

		iTween.Pause(player);
		LeanTween.pause(player);
		
		Time.timeScale = 0f;
		bGamePaused = true;
		
		NGUITools.SetActive(panelPause.gameObject, true);

		Utils.PlayAudio(audioButtonClick);
	}
	
	/// <summary>
	/// Resuming is deferred to the end of the frame by the coroutine.
	/// </summary>
	public void ResumeGame() {
		if (!Global.isPlaying) {
			return;
		}

		StartCoroutine(ResumeGameDelayed());
	}

	/// <summary>
	/// Toggles pause without showing the pause panel or playing the click when pausing.
	/// </summary>
	public void PauseGameDebug() {
		if (!bGamePaused) {
			if (!Global.isPlaying) {
				return;
			}

			if (bGamePaused) {
				return;
			}

			ReplayRecorder rr = GetComponent<ReplayRecorder>();
			rr.PauseRecording();

			Pause();

			iTween.Pause(player);
			LeanTween.pause(player);

			Time.timeScale = 0f;
			bGamePaused = true;
		}
		else { 
			StartCoroutine(ResumeGameDelayed());
		}
	}

	/// <summary>
	/// WaitForEndOfFrame does not depend on the time scale, so this still resumes while time is
	/// stopped.
	/// </summary>
	private IEnumerator ResumeGameDelayed() {
		yield return new WaitForEndOfFrame();
		Utils.PlayAudio (audioButtonClick);
		NGUITools.SetActive(panelPause.gameObject, false);

		Resume();

		LeanTween.resume(player);
		iTween.Resume(player);

		bGamePaused = false;
		Time.timeScale = GameTimeScale;

		ReplayRecorder rr = GetComponent<ReplayRecorder>();
		rr.ResumeRecording();
	}

	private void ShowPauseButton(bool bVisible) {
		NGUITools.SetActive(goButtonPause, bVisible);
	}
	
	private void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			// do nothing...
		}
	}
	
	private void OnApplicationFocus (bool focusState) {
		// NOTE: 유니티 플레이할 때 Game 뷰 아닌 다른 곳을 누를 때도 중지됨!!
		if (focusState) {
			// do not use 'ResumeGame' - 이유는 불명하나 움직이는 발판의 경계를 검출한다. 그 결과 멈춰있는 발판이 붙어서 움직이는 것처럼 보임
			// do nothing...
		}
		else {
			// Losing focus pauses the game. Regaining focus leaves it paused until the player
			// resumes.
			PauseGame();
		}
	}

	public void OpenReplayVideoSharingModal() {
		ReplayRecorder rr = GetComponent<ReplayRecorder>();
		rr.ShowSharingModal();
	}

	public void TakeThumbnail () {
		ReplayRecorder rr = GetComponent<ReplayRecorder>();
		rr.TakeThumbnail();
	}

	/// <summary>
	/// Records the latest platform and x for each player and keeps the furthest x seen in
	/// top_playerX.
	/// </summary>
	public void SetPlayerPlatformSeq(int playerInstanceId, int seqNum, float player_x) {
		Debug.Log("SetPlayerPlatformSeq " + seqNum + " " + player_x);
		if (top_playerX < player_x) {
			top_playerX = player_x;
		}

		if (!playerPlatformSeqNumList.ContainsKey(playerInstanceId)) {
			playerPlatformSeqNumList.Add(playerInstanceId, seqNum);
			playerXList.Add(playerInstanceId, player_x);
		}
		else {
			playerPlatformSeqNumList[playerInstanceId] = seqNum;
			playerXList[playerInstanceId] = player_x;
		}
	}

	/// <summary>
	/// Runs on the server. It finds the player with the lowest platform sequence; on a tie, the
	/// first in enumeration order is kept because the test is strict.
	/// </summary>
	[Command]
	public void CmdPlatformIsScrolledOut(int playerInstanceId, GameObject platformScrolledOut) {
		Platform platform = platformScrolledOut.GetComponent<Platform>();

		// find the player with the minimum platform sequence
		int minSeqNum = int.MaxValue;
		int targetInstanceId = -1;
		foreach (var entry in playerPlatformSeqNumList) {
			if (entry.Value < minSeqNum) {
				minSeqNum = entry.Value;
				targetInstanceId = entry.Key;
			}
		}
		// Only the trailing player's report returns the platform to the pool, and only if it is
		// still spawned. With no players recorded, targetInstanceId stays -1.
		if (targetInstanceId == playerInstanceId) {
			SpawnPool pool = PoolManager.Pools["Platform"];
			if (pool.IsSpawned(platformScrolledOut.transform)) {
				pool.Despawn(platformScrolledOut.transform);
			}
		}
	}

}
