// The scenes, built in code as a scene file would hold them: the objects the scripts find by name or tag, their
// components and field values, pools with prefabs, and blank art. Build indices: 0 MainScreen, 1 Game, 2 Game2p,
// 3 Shop, 4 GameNetwork.
using System;
using PathologicalGames;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// This order sets the order of the shop cards and the Player pool prefabs.
	/// </summary>
	public static readonly string[] PlayerNames = { "PlayerMountainGoat", "PlayerSheep", "PlayerSheepBlack", "PlayerCat", "PlayerCatStripe",
		"PlayerTurtle", "PlayerMallardDuck", "PlayerDuckWater", "PlayerDachshund", "PlayerDog", "PlayerPig", "PlayerYellowPig",
		"PlayerReindeer", "PlayerReindeerBrown", "PlayerWoodHorse" };
	/// <summary>
	/// Prefab names in the Game scenes' Enemy pool, built as auto bots.
	/// </summary>
	static readonly string[] AutoBotNames = { "AutoBotCat", "AutoBotCatStrip", "AutoBotDog", "AutoBotDachshund", "AutoBotMallardDuck",
		"AutoBotDuckWater", "AutoBotMountainGoat", "AutoBotPig", "AutoBotYellowPig", "AutoBotSheep", "AutoBotSheepBlack", "AutoBotTurtle",
		"AutoBotReindeer", "AutoBotReindeerBrown" };

	/// <summary>
	/// Built once in Register and shared by every character's Animator, so Character must run after
	/// Register.
	/// </summary>
	static RuntimeAnimatorController controller;

	/// <summary>
	/// The three game scenes share BuildGame and differ only in its flags.
	/// </summary>
	public static void Register() {
		Engine.RegisterScene("MainScreen", 0, BuildMainScreen);
		Engine.RegisterScene("Game", 1, () => BuildGame(false, false));
		Engine.RegisterScene("Game2p", 2, () => BuildGame(true, false));
		Engine.RegisterScene("Shop", 3, BuildShop);
		Engine.RegisterScene("GameNetwork", 4, () => BuildGame(false, true));

		// NoCollision meets nothing; the players, their ghosts and the items pass through each other.
		int noCollision = Layer("NoCollision");
		// 32 is Unity's layer count, so every layer is covered.
		for (int i = 0; i < 32; i++) Physics.IgnoreLayerCollision(noCollision, i);
		Physics.IgnoreLayerCollision(Layer("Player"), Layer("Player2p"));
		Physics.IgnoreLayerCollision(Layer("Player"), Layer("AutoBot"));
		Physics.IgnoreLayerCollision(Layer("Player2p"), Layer("AutoBot"));
		Physics.IgnoreLayerCollision(Layer("Item"), Layer("AutoBot"));
		// Auto bots pass through each other.
		Physics.IgnoreLayerCollision(Layer("AutoBot"), Layer("AutoBot"));
		// the scroll-out line is for the players: what passes it is taken back further left
		foreach (string layer in new[] { "Platform", "Item", "Enemy", "AutoBot" }) Physics.IgnoreLayerCollision(Layer("ScrollOut"), Layer(layer));

		// The cycle is Idle to Jump to Landing and back to Idle, driven by the parameters Jump,
		// Landing and Landed.
		controller = new RuntimeAnimatorController()
			.AddState("Base Layer.Idle").AddState("Base Layer.Jump").AddState("Base Layer.Landing")
			.AddTransition("Base Layer.Idle", "Jump", "Base Layer.Jump")
			.AddTransition("Base Layer.Jump", "Landing", "Base Layer.Landing")
			.AddTransition("Base Layer.Landing", "Landed", "Base Layer.Idle");
	}

	/// <summary>
	/// Returns -1 for a layer name that is not defined.
	/// </summary>
	static int Layer(string name) { return LayerMask.NameToLayer(name); }

	// ---- building blocks

	static GameObject Obj(string name, GameObject parent) {
		GameObject go = new GameObject(name);
		// worldPositionStays false keeps local coordinates, so a localPosition set afterwards is
		// relative to the parent.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	static GameObject Obj(string name, GameObject parent, Vector3 localPosition) {
		GameObject go = Obj(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static void SetLayer(GameObject go, string layer) { Utils.SetLayerRecursively(go, Layer(layer)); }

	/// <summary>
	/// A blank mono clip at 44100 Hz. The sample count is seconds times 44100, truncated: 0.5 s
	/// gives 22050.
	/// </summary>
	static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

	static Button Button(string name, GameObject parent, Action onClick) {
		Button button = Obj(name, parent).AddComponent<Button>();
		button.onClick = onClick;
		return button;
	}

	static SpawnPool Pool(string name, GameObject parent) {
		// The object gets a "Pool" suffix, but poolName is the bare name the scripts ask for, as
		// "Effects" in HUDMessage3D.
		SpawnPool pool = Obj(name + "Pool", parent).AddComponent<SpawnPool>();
		pool.poolName = name;
		return pool;
	}

	// A prefab is an inactive object that only its pool knows.
	static GameObject Prefab(SpawnPool pool, GameObject go) {
		// Deactivated first so the template never updates itself and Find calls skip it.
		go.SetActive(false);
		pool.AddPrefab(go.transform);
		return go;
	}

	static T Component<T>(string name, GameObject parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }

	// ---- characters: a body that lands on platforms, its animated model, its foot and front triggers

	static GameObject Character(string name, bool autoBot) {
		GameObject go = Obj(name, null);
		go.tag = autoBot ? "Enemy" : "Player";
		go.AddComponent<Rigidbody>();
		// Solid body 0.6 by 0.76. Its half-height of 0.38 is where the foot triggers sit: the
		// short one spans -0.43 to -0.33, the long one reaches down to -0.53.
		Box(go, Vector3.zero, new Vector3(0.6f, 0.76f, 0.6f), false);
		GameObject model = Obj("Model", go);
		model.AddComponent<Animator>().runtimeAnimatorController = controller;
		GameObject mesh = Obj("Mesh", model);
		mesh.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
		Box(Obj("FootTrigger", go), new Vector3(0, -0.38f, 0), new Vector3(0.4f, 0.1f, 0.4f), true).gameObject.AddComponent<CharacterTrigger>();
		Box(Obj("FootTriggerLong", go), new Vector3(0, -0.43f, 0), new Vector3(0.4f, 0.2f, 0.4f), true).gameObject.AddComponent<CharacterTrigger>();
		// The centre at x 0.35 lies just past the body's half-width of 0.3, so the trigger meets
		// what lies ahead in +x.
		Box(Obj("FrontTrigger", go), new Vector3(0.35f, 0.1f, 0), new Vector3(0.1f, 0.3f, 0.4f), true).gameObject.AddComponent<CharacterFrontTrigger>();
		// Auto bots name the body CollisionTrigger and tag it EnemyBody, so Eagle's PlayerBody
		// check ignores them.
		GameObject body = Obj(autoBot ? "CollisionTrigger" : "Body", go);
		body.tag = autoBot ? "EnemyBody" : "PlayerBody";
		Box(body, Vector3.zero, new Vector3(0.6f, 0.76f, 0.6f), true);
		// AutoBot is cast back below, so it must derive from Player.
		Player player = autoBot ? go.AddComponent<AutoBot>() : go.AddComponent<Player>();
		player.playerName = name;
		player.meshModel = mesh.transform;
		player.audioJump = Clip("Jump", 0.2f);
		player.audioLandingNormal = Clip("Landing", 0.2f);
		player.audioCharacter1 = Clip("Voice1", 0.5f);
		player.audioCharacter2 = Clip("Voice2", 0.5f);
		player.audioReincarnation = new[] { Clip("Reincarnation0", 0.5f), Clip("Reincarnation1", 0.5f) };
		if (autoBot) {
			Obj("AnchorTag", go, new Vector3(0, 1, 0));
			((AutoBot)player).audioClipPassedByPlayer = Clip("Passed", 0.3f);
		}
		// The layer is set last, once the triggers and body exist.
		SetLayer(go, autoBot ? "AutoBot" : "Player");
		return go;
	}

	static SpawnPool PlayerPool(GameObject parent, Action<GameObject> extra) {
		SpawnPool pool = Pool("Player", parent);
		foreach (string name in PlayerNames) {
			GameObject go = Character(name, false);
			// When given, extra runs before the character becomes a prefab; the network game adds
			// its components here.
			if (extra != null) extra(go);
			Prefab(pool, go);
		}
		return pool;
	}

	static GameObject Eagle(string name, bool horizontal) {
		GameObject go = Obj(name, null);
		go.tag = "Enemy";
		go.AddComponent<Rigidbody>().isKinematic = true;
		Box(go, Vector3.zero, new Vector3(1f, 0.6f, 1f), true);
		Eagle eagle = go.AddComponent<Eagle>();
		eagle.bHorizontal = horizontal;
		// 1.5 units per second; the other Eagle fields keep their defaults.
		eagle.speedVertical = 1.5f;
		SetLayer(go, "Enemy");
		return go;
	}

	// ---- effects: landing and damage animations, sounds, messages, rank badges, the level-up aura

	static SpawnPool EffectsPool(string name, GameObject parent) {
		SpawnPool pool = Pool(name, parent);
		foreach (string effect in new[] { "EffectLanded", "EffectDamage" }) {
			GameObject go = Obj(effect, null);
			go.AddComponent<SimpleAnimated>();
			// Each effect's animation lasts 0.5 seconds.
			Obj("Anim", go).AddComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, "Anim");
			Prefab(pool, go);
		}
		Prefab(pool, Obj("PlayAudio", null)).AddComponent<AudioSource>();
		Prefab(pool, Obj("ChargeEff", null)).AddComponent<ParticleSystem>();
		Prefab(pool, Obj("HUDMessage3D", null)).AddComponent<HUDMessage3D>();
		foreach (string look in new[] { "HUDMessage", "HUDMessageCoin" }) {
			GameObject go = Obj(look, null);
			go.AddComponent<UIFollowTarget>();
			Component<UILabel>("Label", go);
			Prefab(pool, go);
		}
		GameObject rank = Obj("HUDRank", null);
		rank.AddComponent<HUDRank>();
		rank.AddComponent<UIFollowTarget>();
		Component<UILabel>("Label", rank);
		GameObject container = Obj("ContainerRank", rank);
		foreach (string badge in new[] { "RankBronze", "RankSilver", "RankGold", "RankCup", "RankStar" }) Component<UISprite>(badge, container);
		Prefab(pool, rank);
		return pool;
	}

	static void Persistent() {
		// The ads and the music are made once and kept across scenes.
		if (GameObject.Find("Ads") == null) {
			GameObject ads = Obj("Ads", null);
			ads.AddComponent<GameAd>().isPersistant = true;
		}
		if (GameObject.Find("BGM") == null) {
			GameObject bgm = Obj("BGM", null);
			bgm.AddComponent<AudioSource>().loop = true;
			BGM music = bgm.AddComponent<BGM>();
			music.isPersistant = true;
			// A 60-second clip, looped by its AudioSource.
			music.audioClip = Clip("BGM", 60f);
		}
	}

	static Camera MainCamera(GameObject parent, string name, Vector3 position) {
		GameObject go = Obj(name, parent, position);
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	// ---- MainScreen

	static void BuildMainScreen() {
		Persistent();
		MainCamera(null, "Main Camera", new Vector3(0, 1.5f, -10f));
		GameObject players = Obj("Players", null, new Vector3(-3f, -1.5f, 0));
		GameObject stage = Obj("Stage", players);
		stage.tag = "Platform";
		stage.layer = Layer("Platform");
		stage.AddComponent<Rigidbody>().isKinematic = true;
		Box(stage, Vector3.zero, new Vector3(2f, 0.5f, 2f), false);
		stage.AddComponent<Platform>();
		Obj("Enemies", null);
		// the eagles that have flown across are taken back at the left
		Box(Obj("Left", null, new Vector3(-20f, 0, 0)), Vector3.zero, new Vector3(0.5f, 100f, 10f), true).gameObject.AddComponent<BoundaryLeft>();
		Obj("FadeIn", null).AddComponent<UIWidget>();

		GameObject pools = Obj("Pools", null);
		PlayerPool(pools, null);
		EffectsPool("Effects", pools);
		Prefab(Pool("Enemy", pools), Eagle("EagleHorizontal", true));

		GameObject ui = Obj("UI", null);
		MainScreenManager manager = Component<MainScreenManager>("MainScreenManager", null);
		manager.timeScale = 5f;
		Button("ButtonPlay", ui, manager.OnClickButtonPlay);
		Button("ButtonPlay2p", ui, manager.OnClickButtonPlay2p);
		Button("ButtonShop", ui, manager.OnClickButtonShop);
		// Both rank buttons share OnClickButtonRank; the manager keeps each object.
		manager.buttonRank = Button("ButtonRankGameCenter", ui, manager.OnClickButtonRank).gameObject;
		manager.buttonRankAndroid = Button("ButtonRank", ui, manager.OnClickButtonRank).gameObject;
		manager.buttonAchievementAndroid = Button("ButtonAchievement", ui, manager.OnClickButtonAchievement).gameObject;
	}
}
