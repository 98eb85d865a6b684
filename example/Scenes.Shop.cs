// The Shop scene: a card for each character in "Scroll View", the turning stand that shows the chosen one, its name,
// description and buttons, the popup, and the pool of shop effects.
using UnityEngine;

public static partial class Scenes
{
	static GameObject ShopButton(string name, string tag, ShopManager manager) {
		// go is declared before the lambda captures it and assigned before any click, so
		// ButtonClicked receives this button's object.
		GameObject go = null;
		go = Button(name, manager.gameObject, () => manager.ButtonClicked(go)).gameObject;
		go.tag = tag;
		return go;
	}

	static void BuildShop() {
		Persistent();
		GameObject shop = Obj("Shop", null);
		GameObject cards = Obj("Scroll View", shop);
		foreach (string name in PlayerNames) {
			GameObject card = Obj(name, cards);
			card.tag = "Player";
			// Only the default character's card has a Platform child.
			if (name == Global.DefaultPlayerName) Obj("Platform", card);
			GameObject model = Obj("Model", card);
			PlayerInShop inShop = model.AddComponent<PlayerInShop>();
			inShop.playerName = name;
			// The buff effect's name is the character's name plus "_buf".
			inShop.bufEffectName = name + "_buf";
			model.AddComponent<Rigidbody>().isKinematic = true;
			Component<UISprite>("Lock", card);
		}
		PathologicalGames.SpawnPool pool = Pool("ShopEffects", shop);
		Prefab(pool, Obj("PlayAudio", null)).AddComponent<AudioSource>();
		Prefab(pool, Obj("ChargeEff", null)).AddComponent<ParticleSystem>();

		ShopManager manager = Component<ShopManager>("ShopManager", shop);
		manager.gameObject.AddComponent<AudioSource>();
		manager.audioPlayerSelected = Clip("Selected", 0.2f);
		manager.audioPurchase = Clip("Purchase", 0.3f);
		manager.anchorSelectedPlayer = Obj("Anchor", Obj("Stand", shop)).transform;
		manager.labelSelectedPlayerName = Component<UILabel>("LabelName", shop);
		manager.labelSelectedPlayerDesc = Component<UILabel>("LabelDesc", shop);
		manager.buttonSelect = ShopButton("ButtonSelect", "ButtonOK", manager);
		manager.buttonSelectLock = ShopButton("ButtonSelectLock", "ButtonOKLocked", manager);
		manager.buttonBack = ShopButton("ButtonBack", "ButtonBack", manager);
		// The back button also carries a UIWidget.
		manager.buttonBack.AddComponent<UIWidget>();
		manager.buttonLevelUp = ShopButton("ButtonLevelUp", "ButtonLevelUp", manager);
		manager.buttonLevelUpRemaining = Component<UILabel>("LevelUpRemaining", shop).gameObject;
		// Looks among the direct children of Scroll View. If the default name is not in
		// PlayerNames, Find returns null and this throws.
		manager.defaultPlayerOnPanel = cards.transform.Find(Global.DefaultPlayerName).gameObject;
		manager.popupWindow = PopupWindow(shop);
		GameObject info = Obj("PlayerInfoEffect", shop);
		info.AddComponent<UISprite>();
		info.AddComponent<AudioSource>().clip = Clip("Buf", 0.5f);
		manager.playerInfoEffect = info.AddComponent<PlayerInfoEffect>();
		// Runs after all cards exist. Each card becomes a button that passes its own object to
		// ButtonClicked; go is fresh on every pass, so each lambda keeps its own card.
		foreach (Transform card in cards.transform) {
			GameObject go = card.gameObject;
			go.AddComponent<Button>().onClick = () => manager.ButtonClicked(go);
		}
	}
}
