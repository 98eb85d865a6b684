// Stand-in for NGUI's Localization: texts by key and language, read from Resources/Localization.txt (CSV: KEY,English,Korean).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class Localization {
	public static string language { get; set; } = "English";

	static List<string> languages;
	static Dictionary<string, List<string>> texts;

	public static string Get(string key) {
		if (texts == null) Load();
		List<string> row;
		int i = languages.IndexOf(language);
		if (texts.TryGetValue(key, out row) && i > 0 && i < row.Count) return row[i];
		return key;
	}

	static void Load() {
		texts = new Dictionary<string, List<string>>();
		string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt"));
		languages = Split(lines[0]);
		for (int i = 1; i < lines.Length; i++) {
			List<string> row = Split(lines[i]);
			if (row[0] != "") texts[row[0]] = row;
		}
	}

	// Splits a CSV line; a quoted value may hold commas, and "" inside quotes is one quote.
	static List<string> Split(string line) {
		List<string> fields = new List<string>();
		StringBuilder sb = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++) {
			char c = line[i];
			if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"') { sb.Append(c); i++; }
			else if (c == '"') quoted = !quoted;
			else if (c == ',' && !quoted) { fields.Add(sb.ToString()); sb.Length = 0; }
			else sb.Append(c);
		}
		fields.Add(sb.ToString());
		return fields;
	}
}
