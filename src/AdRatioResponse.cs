/*
 * Turns the ad ratio JSON into read-only integers: the movie-ad section gives two network weights
 * and the interstitial section gives a time and a count. Parse never throws on bad content; it
 * logs the exception and returns whatever fields were set before the failure.
 */
using System;
using System.Collections.Generic;

using MiniJSON;

public class AdRatioResponse
{
	private int _interstitialTime;
	private int _interstitialCount;
	/// <summary>
	/// Stays 1 if parsing fails before this key is read, while the interstitial values stay 0.
	/// </summary>
	private int _tapjoy = 1;
	private int _adfurikun = 1;
	public int Tapjoy{ get { return _tapjoy; } }
	public int AdFurikun{ get { return _adfurikun; } }
	public int InterstitialTime{ get { return _interstitialTime;}}
	public int InterstitialCount{ get { return _interstitialCount;}}
	
	private AdRatioResponse()
	{
	}
	
	public static AdRatioResponse Parse(string json_str)
	{
		UnityEngine.Debug.Log ("json_str str: " + json_str.ToString());
		AdRatioResponse buffer = new AdRatioResponse();
		try{
			Dictionary<string, object> adRatioInfo = (Dictionary<string, object>)Json.Deserialize(json_str);
			
			// 動画広告
			Dictionary<string,object> movieAd = (Dictionary<string,object>)adRatioInfo["MovieAd"];
			// Each value must arrive as a JSON string; any other JSON type fails the cast and is
			// only logged.
			buffer._tapjoy = int.Parse((string)movieAd["Tapjoy"]);
			buffer._adfurikun = int.Parse((string)movieAd["Adfurikun"]);
			
			// 全画面画像広告
			Dictionary<string,object> interstitial = (Dictionary<string,object>)adRatioInfo["Interstitial"];
			buffer._interstitialTime  = int.Parse((string)interstitial["Time"]);
			buffer._interstitialCount = int.Parse((string)interstitial["Count"]);
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
		return buffer;
	}
}
