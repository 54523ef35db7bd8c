// Stand-in for the SocialConnector share plugin: logs what would be shared; nothing leaves the machine.
using UnityEngine;

public static class SocialConnector
{
	public enum ServiceType
	{
		Twitter,
		Facebook
	}

	public static void Share(ServiceType type, string text, string url, string imagePath)
	{
		Debug.Log("SocialConnector: would share to " + type + ": " + text + " " + url + " image " + imagePath);
	}

	public static void Share(string text, string url, string imagePath)
	{
		Debug.Log("SocialConnector: would share: " + text + " " + url + " image " + imagePath);
	}
}
