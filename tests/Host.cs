// Runs the host as a player would, in a folder of its own, and gives back what it printed.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Host
{
	public static string Play(string scene, params string[] commands) {
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		PlayerPrefs.path = Path.Combine(dir, "PlayerPrefs.prefs");
		PlayerPrefs.Reload();
		return Run(scene, commands);
	}

	// Goes on with the same saved state, as a restart of the program does.
	public static string Run(string scene, params string[] commands) {
		typeof(Global).TypeInitializer.Invoke(null, null);
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			Program.Run(scene, new StringReader(string.Join("\n", commands)));
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
