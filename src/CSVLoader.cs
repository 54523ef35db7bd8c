using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// A table from Resources (a TextAsset): a header row of column names, then one row a record,
/// values separated by commas.
/// </summary>
public class CSVLoader : IDisposable
{
	TextAsset asset;

	public CSVLoader(string path)
	{
		asset = Resources.Load<TextAsset>(path);
	}

	/// <summary>
	/// One dictionary a row, the values (strings) keyed by the column names.
	/// </summary>
	public List<Dictionary<string, object>> convert()
	{
		List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
		string[] lines = asset.text.Split('\n');
		string[] keys = lines[0].Trim().Split(',');
		for (int i = 1; i < lines.Length; i++) {
			string line = lines[i].Trim();
			if (line.Length == 0) continue;
			string[] values = line.Split(',');
			Dictionary<string, object> row = new Dictionary<string, object>();
			for (int k = 0; k < keys.Length && k < values.Length; k++) {
				row[keys[k]] = values[k];
			}
			rows.Add(row);
		}
		return rows;
	}

	public void Dispose()
	{
		Resources.UnloadAsset(asset);
	}

	/// <summary>
	/// Sets each public field of target (int, long, float, string, enum, or bool written 1/0) from
	/// the column named prefix + the field's name; missing and empty columns keep the field's value.
	/// </summary>
	public static void Fill(object target, Dictionary<string, object> row, string prefix = "")
	{
		foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			object value;
			if (!row.TryGetValue(prefix + field.Name, out value) || ((string)value).Length == 0) continue;
			Type type = field.FieldType;
			field.SetValue(target, type.IsEnum ? Enum.Parse(type, (string)value)
				: type == typeof(bool) ? (object)((string)value == "1")
				: Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
		}
	}
}
