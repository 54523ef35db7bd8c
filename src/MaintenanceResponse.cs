/*
 * Holds the user IDs exempt from maintenance, read from the "ignore" array of the maintenance
 * JSON.
 */
using MiniJSON;

using System;
using System.Collections.Generic;

public class MaintenanceResponse
{
	private List<string> _ignores = new List<string>();

	public MaintenanceResponse()
	{
	}
	
	public bool Ignore(string userId)
	{
		// Exact, case-sensitive match against each stored ID; an empty list matches nothing.
		return _ignores.Exists((i) => { return i == userId; });
	}

	public static MaintenanceResponse Parse(string json_str)
	{
		UnityEngine.Debug.Log ("json_str str: " + json_str.ToString());
		MaintenanceResponse buffer = new MaintenanceResponse();
		try{
			Dictionary<string, object> mainteRes = (Dictionary<string, object>)Json.Deserialize(json_str);
			
			// A missing key throws and is logged, leaving the list empty; a null value is skipped.
			List<object> ignores = (List<object>)mainteRes["ignore"];
			if (ignores != null)
			{
				// Each element is cast to string, so a non-string entry stops the loop with the
				// earlier IDs kept.
				foreach (string ignore in ignores)
				{
					buffer._ignores.Add(ignore);
				}
			}
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
		return buffer;
	}

	public override string ToString()
	{
		string str = "ignores: [";
		for (int i = 0; i < _ignores.Count; ++i)
		{
			if (i > 0) { str += ", "; }
			str += _ignores[i].ToString();
		}
		str += "]";
		return str;
	}
}
