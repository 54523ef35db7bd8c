/*
 * Parses the initialize JSON: a status code, and only on success the device name, credentials,
 * cache limit and a map of API names to URLs. Parse logs and swallows any exception, returning
 * whatever was set before it.
 */
using MiniJSON;

using System;
using System.Collections.Generic;



public class InitializeResponse
{
	private string _deviceName;
	private string _accessCode;
	private string _secretKey;
	private long   _cacheLimit;
	private Dictionary<string, string> _apiURL = new Dictionary<string, string>();
	/// <summary>
	/// Starts as the error code, so a response that fails before statusCode is read reports an
	/// error.
	/// </summary>
	private int _statusCode = Network.WEBAPI_ERROR;
	public int StatusCode{ get { return _statusCode; } }
	public string DeviceName{ get { return _deviceName;}}
	public string AccessCode{ get { return _accessCode;}}
	public string SecretKey{ get { return _secretKey;}}
	public long CacheLimit{ get { return _cacheLimit;}}
	public Dictionary<string, string> ApiURL { get { return _apiURL; }}	
	
	private InitializeResponse()
	{
	}
	
	public static InitializeResponse Parse(string json_str)
	{
		UnityEngine.Debug.Log ("json_str length: " + json_str.Length);
		InitializeResponse buffer = new InitializeResponse();
		try{
			Dictionary<string, object> initRes = (Dictionary<string, object>)Json.Deserialize(json_str);

			buffer._statusCode    = int.Parse((string)initRes["statusCode"]);
			if(buffer.StatusCode==Network.WEBAPI_SUCCESS){
				buffer._deviceName    = (string)initRes["deviceName"];
				buffer._accessCode    = (string)initRes["accessCode"];
				buffer._secretKey    = (string)initRes["secretKey"];
				// cacheLimit must be a JSON string holding a whole number that fits in a long.
				buffer._cacheLimit    = long.Parse((string)initRes["cacheLimit"]);

				Dictionary<string, object> apiList = (Dictionary<string, object>)initRes["api"];
				// Each entry of "api" must itself be an object with a "url" string; the outer key
				// becomes the map key.
				foreach( var api in apiList)
				{
					Dictionary<string, object> apiInfo = (Dictionary<string, object>)api.Value;//URL情報を取得
					buffer._apiURL.Add(api.Key, (string)apiInfo["url"]);
				}
			}
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
		return buffer;
	}
}
