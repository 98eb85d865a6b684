// The host: registers the scenes, loads the one its argument names and runs Unity's loop, reading the player's
// commands from standard input until it ends.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public static void Main(string[] args) {
		// With no argument the host starts on MainScreen.
		Run(args.Length > 0 ? args[0] : "MainScreen", Console.In);
	}

	public static void Run(string scene, TextReader input) {
		// Order matters: reset, register the builders, then load by name, so the named scene is
		// registered before LoadScene.
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene(scene, false);
		// One frame runs before any input, so the first command meets a scene that has already run
		// once.
		Engine.Frame();
		string line;
		// The loop ends at end of input; each line is trimmed before parsing.
		while ((line = input.ReadLine()) != null) {
			Command(line.Trim());
		}
	}

	public static void Command(string line) {
		// Runs of spaces count as one separator; a blank line gives no words and is ignored.
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0]) {
			case "tap":
				Input.Click();
				Engine.Frame();
				break;
			case "touch":
				Input.AddTouch(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
				Engine.Frame();
				break;
			case "wait":
				// Invariant culture, so "0.5" reads as half a second whatever the locale.
				Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "click":
				Click(words[1]);
				Engine.Frame();
				break;
			case "focus":
				// Any word but "1" counts as losing focus.
				Engine.Focus(words[1] == "1");
				Engine.Frame();
				break;
			case "show":
				Show();
				break;
			default:
				// Any unknown word prints the command list.
				Console.WriteLine("> commands: tap, touch X Y, wait S, click NAME, focus 0|1, show");
				break;
		}
	}

	static void Click(string name) {
		// FindObjectsOfType sees only active objects, so buttons under a closed panel are not
		// found; with repeated names, the first one returned wins.
		Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
		if (button == null) {
			Console.WriteLine("> no button " + name);
			return;
		}
		// An exception from the action is logged, not thrown, so the input loop keeps reading.
		try {
			button.onClick();
		} catch (Exception e) {
			Debug.LogException(e);
		}
	}

	static void Show() {
		Console.WriteLine("> scene: " + Application.loadedLevelName + ", player: " + Global.selectedPlayerName + ", timeScale: " + Time.timeScale);
		GameManager gm = Object.FindObjectOfType<GameManager>();
		// The score lines need both the GameManager and Global.gameManagerLocal; in other scenes
		// they are skipped.
		if (gm != null && Global.gameManagerLocal != null) {
			Console.WriteLine("> score: " + gm.ScoreStr + ", coins: " + gm.CoinStr + ", combo: " + gm.ComboCountStr
				+ ", high score: " + gm.HighScoreStr + ", distance record: " + gm.DistanceRecordStr);
			Console.WriteLine("> continue: " + gm.CoinToContinue + ", gift: " + gm.FreeGiftCoinStr + ", ad reward: " + gm.AdRewardCoin);
		}
		ShopManager shop = Object.FindObjectOfType<ShopManager>();
		if (shop != null) {
			// ButtonSelect being active means the chosen character is owned.
			Console.WriteLine("> coins: " + shop.CoinStr + ", price: " + shop.SelectedPlayerPrice + ", level-up price: " + shop.SelectedPlayerLevelUpPrice
				+ (shop.buttonSelect.activeSelf ? ", owned" : ", locked"));
			Console.WriteLine("> " + shop.labelSelectedPlayerName.text + ": " + shop.labelSelectedPlayerDesc.text);
			if (shop.buttonLevelUpRemaining.activeSelf) Console.WriteLine("> level-up remaining: " + shop.SelectedPlayerLevelUpRemainingTime);
			// Only buttons parented directly to the ShopManager object, which are the shop's own
			// buttons; the cards live under "Scroll View".
			Console.WriteLine("> buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>().Where(b => b.transform.parent == shop.transform).Select(b => b.name)));
		}
		// Inactive panels are not found, so this lists only the open ones.
		Console.WriteLine("> panels open: " + string.Join(", ", Object.FindObjectsOfType<UIPanel>().Select(p => p.name)));
		PopupWindow popup = Object.FindObjectOfType<PopupWindow>();
		if (popup != null) Console.WriteLine("> popup: " + popup.label.text);
	}
}
