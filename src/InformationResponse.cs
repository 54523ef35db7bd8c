/*
 * Parses the information JSON into a maintenance flag and a URL whose "{0}" placeholder is filled
 * with the current language on each read.
 */
using MiniJSON;

using System;
using System.Collections.Generic;

public class InformationResponse
{
	private bool _maintenance;
	private string _url = string.Empty;
	public bool Maintenance{ get { return _maintenance;}}
	public string Url{ get 
		{
			var url = _url;
			// Example: "info_{0}.html" with language "ja" gives "info_ja.html"; a URL without
			// "{0}" is returned unchanged.
			if (!string.IsNullOrEmpty(url) && url.Contains("{0}"))
			{
				url = string.Format(url, Localization.language);
			}
			return url;
		}}
	
	private InformationResponse()
	{
	}
	
	public static InformationResponse Parse(string json_str)
	{
		UnityEngine.Debug.Log ("json_str str: " + json_str.ToString());
		InformationResponse buffer = new InformationResponse();
		try{
			Dictionary<string, object> initRes = (Dictionary<string, object>)Json.Deserialize(json_str);

			// "0" means off and any other integer means on; a failed parse leaves false and an
			// empty URL.
			buffer._maintenance = int.Parse((string)initRes["maintenance"]) != 0;
			buffer._url = (string)initRes["url"];
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
		return buffer;
	}
}
