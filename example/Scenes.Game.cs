// The Game scene (and, with their flags, Game2p and GameNetwork): the game manager, the scroll target, the camera
// that follows it with its boundary, the pools of platforms, items, enemies, ghosts, players and effects, and the HUD.
using System;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
	/// <summary>
	/// A solid 0.5-high box of the given width, 2 deep. It is kinematic, so scripts move it and
	/// landing characters do not push it.
	/// </summary>
	static GameObject Platform(string name, float width, Type type) {
		GameObject go = Obj(name, null);
		go.tag = "Platform";
		go.AddComponent<Rigidbody>().isKinematic = true;
		Box(go, Vector3.zero, new Vector3(width, 0.5f, 2f), false);
		// type is Platform or a subclass such as PlatformMoving.
		go.AddComponent(type);
		Obj("Model", go).tag = "PlatformModel";
		// SetLayer comes last, after the Model child exists.
		SetLayer(go, "Platform");
		return go;
	}

	// The box stands height above the item's origin: GameManager spawns coins 0.25 above the platform's middle, the
	// spring and the "?" at its middle, so each box rises from the platform's top.
	static GameObject Pickup(string name, string tag, Type type, float height) {
		GameObject go = Obj(name, null);
		go.tag = tag;
		go.AddComponent<Rigidbody>().isKinematic = true;
		// A trigger, so characters pass through and the item only notices the touch.
		Box(go, new Vector3(0, height, 0), new Vector3(0.5f, 0.5f, 0.5f), true);
		((Item)go.AddComponent(type)).audioGet = Clip("Get", 0.3f);
		SetLayer(go, "Item");
		return go;
	}

	static void Coin(SpawnPool pool, string name, int value) {
		Coin coin = Prefab(pool, Pickup(name, "Coin", typeof(Coin), 0f)).GetComponent<Coin>();
		// The item name matches the prefab name; value is what one coin is worth.
		coin._itemName = name;
		coin.value = value;
	}

	// In network play the players and platforms are networked objects.
	static void Networked(GameObject go, Type type) {
		go.AddComponent(type);
		go.AddComponent<NetworkTransform>();
	}

	static SpawnPool PlatformPool(GameObject parent, bool network) {
		SpawnPool pool = Pool("Platform", parent);
		Prefab(pool, Platform("Platform", 2f, typeof(Platform)));
		Prefab(pool, Platform("PlatformMoving", 2f, typeof(PlatformMoving)));
		// The same component as PlatformMoving with bRandom set; only the prefab name tells them
		// apart.
		Prefab(pool, Platform("PlatformMovingRandom", 2f, typeof(PlatformMoving))).GetComponent<PlatformMoving>().bRandom = true;
		Prefab(pool, Platform("PlatformMovingSmall", 1.2f, typeof(PlatformMoving)));
		GameObject needle = Platform("PlatformNeedle", 2f, typeof(Platform));
		// The ball stands 2.5 above the platform's origin. It is a trigger, so a character meets
		// it rather than being blocked.
		GameObject ball = Obj("NeedleBall", needle, new Vector3(0, 2.5f, 0));
		ball.tag = "NeedleBall";
		ball.AddComponent<Rigidbody>().isKinematic = true;
		Box(ball, Vector3.zero, new Vector3(0.6f, 0.6f, 0.6f), true);
		ball.AddComponent<NeedleBall>().audioCrash = Clip("Crash", 0.3f);
		Prefab(pool, needle);
		Coin(pool, "CoinGold", 10);
		Coin(pool, "CoinSilver", 5);
		Coin(pool, "CoinBronze", 1);
		Prefab(pool, Pickup("SkipSpring", "Item", typeof(ItemSkipSpring), 0.25f));
		ItemQuestion question = Prefab(pool, Pickup("ItemQuestion", "Item", typeof(ItemQuestion), 0.25f)).GetComponent<ItemQuestion>();
		// The "?" item's coin and score rewards are drawn between 5 and 30.
		question.coinMin = 5;
		question.coinMax = 30;
		question.scoreMin = 5;
		question.scoreMax = 30;
		// A marker with only a tag and no components.
		Prefab(pool, Obj("FlagRecord", null)).tag = "FlagRecord";
		GameObject flag = Obj("FlagStep10", null);
		flag.tag = "FlagStep10";
		Component<UILabel>("Label", flag);
		flag.AddComponent<FlagTenth>();
		Prefab(pool, flag);
		// Runs after every prefab is in the pool, so it can walk pool.prefabs. Only prefabs tagged
		// Platform become networked; coins, items and flags stay local.
		if (network) foreach (Transform prefab in pool.prefabs.Values) if (prefab.CompareTag("Platform")) Networked(prefab.gameObject, typeof(TANetworkPlatform));
		return pool;
	}

	/// <summary>
	/// Children of the camera, so the lines move with it. ScrollOut and Left share BoundaryLeft,
	/// and ScrollOut's layer makes it meet only players (see Register). Bottom is 400 wide so it
	/// catches a fall anywhere along the view.
	/// </summary>
	static Transform Boundary(GameObject camera) {
		GameObject boundary = Obj("Boundary", camera);
		boundary.AddComponent<Boundary>();
		Box(Obj("ScrollOut", boundary), Vector3.zero, new Vector3(0.5f, 100f, 10f), true).gameObject.AddComponent<BoundaryLeft>().gameObject.layer = Layer("ScrollOut");
		Box(Obj("Left", boundary), Vector3.zero, new Vector3(0.5f, 100f, 10f), true).gameObject.AddComponent<BoundaryLeft>();
		Box(Obj("Bottom", boundary), Vector3.zero, new Vector3(400f, 1f, 10f), true).gameObject.AddComponent<BoundaryBottom>();
		return boundary.transform;
	}

	static Camera FollowCamera(GameObject parent, string name, string scrollTarget, Rect rect) {
		Camera camera = MainCamera(parent, name, new Vector3(0, 0.63f, -10f));
		camera.rect = rect;
		// Two constraints: one drives x, the other y.
		camera.gameObject.AddComponent<SmoothTransformConstraint>().outputPosX = true;
		camera.gameObject.AddComponent<SmoothTransformConstraint>().outputPosY = true;
		Boundary(camera.gameObject);
		GameObject target = Obj(scrollTarget, parent);
		// The offset child sits ScrollTargetOffsetX along x from the scroll target.
		Obj("OffsetedTarget", target, new Vector3(GameManager.ScrollTargetOffsetX, 0, 0));
		return camera;
	}

	static UIPanel Panel(string name, GameObject parent, bool open) {
		UIPanel panel = Component<UIPanel>(name, parent);
		panel.gameObject.SetActive(open);
		return panel;
	}

	static void BuildGame(bool localMultiPlayer, bool network) {
		Persistent();
		GameObject game = Obj("Game", null);
		Obj("SceneManager", null).AddComponent<SceneManager>();

		// In split screen player 1's camera takes the lower half of the viewport (y 0 to 0.5) and
		// player 2's the upper half.
		Camera camera = FollowCamera(game, "Main Camera", "ScrollTarget", new Rect(0, 0, 1, localMultiPlayer ? 0.5f : 1));
		GrayscaleAlpha grayscale = camera.gameObject.AddComponent<GrayscaleAlpha>();
		grayscale.shader = Shader.Find("Hidden/GrayscaleAlpha");
		// Starts disabled; CameraEffect holds it as its effector.
		grayscale.enabled = false;
		if (localMultiPlayer) {
			Camera camera2p = FollowCamera(game, "Main Camera_2p", "ScrollTarget_2p", new Rect(0, 0.5f, 1, 0.5f));
			// Untagged, so Camera.main and MainCamera lookups still find player 1's camera.
			camera2p.tag = "Untagged";
		}
		Component<CameraEffect>("CameraEffect", game).effector = grayscale;
		Component<EZParallax>("Parallax", game);
		Obj("Platforms", game);
		Obj("Enemies", game);
		Obj("Players", game);

		GameObject pools = Obj("Pools", game);
		// The pools exist before GameManager is added below.
		PlatformPool(pools, network);
		PlayerPool(pools, network ? go => Networked(go, typeof(TANetworkPlayer)) : (Action<GameObject>)null);
		EffectsPool("Effects", pools);
		SpawnPool enemies = Pool("Enemy", pools);
		Prefab(enemies, Eagle("Eagle", false));
		// Auto bots are Enemy-tagged characters in the Enemy pool.
		foreach (string name in AutoBotNames) Prefab(enemies, Character(name, true));

		GameObject hud = Obj("HUD", game);
		hud.AddComponent<UIPanel>().tag = "GUIPanel";
		GameObject goManager = Obj("GameManager", game);
		goManager.AddComponent<AudioSource>().clip = Clip("GameOver", 0.5f);
		// Added disabled.
		goManager.AddComponent<EveryplayThumbnailPoolCustom>().enabled = false;
		goManager.AddComponent<ReplayRecorder>();
		goManager.AddComponent<GameManagerLocal>();
		GameManager manager = goManager.AddComponent<GameManager>();
		manager.bAutoBotPlayer = true;
		manager.bLocalMultiPlayer = localMultiPlayer;
		manager.bNetworkPlayer = network;
		manager.audioCoinDrop = Clip("CoinDrop", 0.3f);
		manager.audioButtonClick = Clip("Click", 0.1f);
		if (network) {
			goManager.AddComponent<TAGameManagerLocal>();
			// GameObject.Find sees only active objects; "Platforms" was created active above.
			GameObject.Find("Platforms").AddComponent<TANetworkServerObject>();
			TANetworkManager networkManager = Component<TANetworkManager>("NetworkManager", game);
			Button("Host", networkManager.gameObject, () => networkManager.StartHost());
		}

		// These buttons call the manager's methods directly. The report and pause panels start
		// closed, so `click` finds their buttons only once a panel is open.
		Button("ButtonPause", hud, manager.PauseGame).tag = "ButtonPause";
		manager.panelReport = Panel("PanelReport", hud, false);
		GameObject report = manager.panelReport.gameObject;
		Button("ButtonContinue", report, manager.ContinueGame);
		Button("ButtonGift", report, manager.RewardGift);
		Button("ButtonWatchAds", report, manager.WatchAds);
		Button("ButtonReplay", report, manager.ReplayGame);
		Button("ButtonMenu", report, manager.BackToMenu);
		Button("ButtonShop", report, manager.OpenShop);
		Button("ButtonShare", report, manager.OpenReplayVideoSharingModal);
		manager.panelPause = Panel("PanelPause", hud, false);
		Button("ButtonResume", manager.panelPause.gameObject, manager.ResumeGame);
		manager.popupWindow = PopupWindow(hud);
		// Alpha 0 keeps the widget invisible.
		Obj("AdPanel", hud).AddComponent<UIWidget>().alpha = 0f;
	}

	static UIPanel PopupWindow(GameObject parent) {
		// Closed at start; ShowDialog activates this same object.
		UIPanel panel = Panel("PopupWindow", parent, false);
		PopupWindow popup = panel.gameObject.AddComponent<PopupWindow>();
		popup.label = Component<UILabel>("Label", panel.gameObject);
		popup.sprite = Component<UISprite>("Sprite", panel.gameObject);
		popup.buttonOK = Button("OK", panel.gameObject, popup.OnClickOK).gameObject;
		popup.buttonCancel = Button("Cancel", panel.gameObject, popup.OnClickCancel).gameObject;
		return panel;
	}
}
