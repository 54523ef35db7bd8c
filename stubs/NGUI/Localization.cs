// Stand-in for NGUI's Localization: a CSV table of texts, one row a key and one column a language.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	public static bool localizationHasBeenSet;
	// Language codes from the header row, in column order.
	public static string[] knownLanguages = new string[0];
	// The chosen code; an unknown code is kept, and Get then reads the first column.
	public static string language;

	static Dictionary<string, string[]> texts = new Dictionary<string, string[]>();

	// Header "KEY,<codes...>", then "<key>,<text per code...>". Replaces what was loaded before.
	public static void LoadCSV(TextAsset asset)
	{
		texts.Clear();
		List<string[]> rows = ReadCSV(asset.text);
		knownLanguages = rows.Count > 0 ? rows[0][1..] : new string[0];
		for (int i = 1; i < rows.Count; i++) {
			if (rows[i].Length > 1) texts[rows[i][0]] = rows[i][1..];
		}
	}

	// The text for key in the current language; a missing key gives the key itself.
	public static string Get(string key)
	{
		string[] v;
		if (!texts.TryGetValue(key, out v)) return key;
		int i = Array.IndexOf(knownLanguages, language);
		return i >= 0 && i < v.Length ? v[i] : v[0];
	}

	// Fields split by commas, rows by line breaks; a quoted field may hold both, and "" stands for ".
	static List<string[]> ReadCSV(string s)
	{
		List<string[]> rows = new List<string[]>();
		List<string> row = new List<string>();
		StringBuilder f = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= s.Length; i++) {
			char c = i < s.Length ? s[i] : '\n';
			if (quoted) {
				if (c != '"') f.Append(c);
				else if (i + 1 < s.Length && s[i + 1] == '"') {
					f.Append('"');
					i++;
				}
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',' || c == '\n' || c == '\r') {
				row.Add(f.ToString());
				f.Clear();
				if (c == ',') continue;
				if (c == '\r' && i + 1 < s.Length && s[i + 1] == '\n') i++;
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row.ToArray());
				row.Clear();
			}
			else f.Append(c);
		}
		return rows;
	}
}
