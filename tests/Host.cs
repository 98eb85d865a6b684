// Runs the host as a player would, in a folder of its own, and gives back what it printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Host
{
	// The game's globals as the program starts with them.
	static readonly KeyValuePair<object, FieldInfo>[] globals = typeof(Global).GetFields().Where(f => !f.IsLiteral).Select(f => new KeyValuePair<object, FieldInfo>(f.GetValue(null), f)).ToArray();

	// A first start of the program, with nothing saved.
	public static string Play(string scene, params string[] commands) {
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		PlayerPrefs.path = Path.Combine(dir, "PlayerPrefs.prefs");
		PlayerPrefs.Reload();
		return Restart(scene, commands);
	}

	// A new start of the program that keeps what was saved.
	public static string Restart(string scene, params string[] commands) {
		foreach (var field in globals) field.Value.SetValue(null, field.Key is System.Collections.IDictionary ? Activator.CreateInstance(field.Key.GetType()) : field.Key);
		PlayerPrefs.Reload();
		return Capture(() => Program.Run(scene, new StringReader(string.Join("\n", commands))));
	}

	// More commands to the running program.
	public static string Do(params string[] commands) {
		return Capture(() => { foreach (string command in commands) Program.Command(command); });
	}

	public static string Capture(Action action) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	// Runs the loop until the condition holds, for at most the given seconds of the clock.
	public static bool WaitUntil(Func<bool> condition, float seconds) {
		for (float waited = 0; !condition(); waited += 0.1f) {
			if (waited >= seconds) return false;
			Do("wait 0.1");
		}
		return true;
	}

	public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	// The text of the open dialog.
	public static string Popup() { return Find<PopupWindow>().label.text; }
}
