// Stand-in for the Facebook Unity SDK (old global FB API): initializes at once; a shared link is logged,
// nothing is posted.
using System;
using UnityEngine;

public static class FB
{
	public static bool IsInitialized { get; private set; }

	public static void Init(Action onInit, Action<bool> onHideUnity, string authResponse)
	{
		IsInitialized = true;
		Debug.Log("FB: initialized");
		if (onInit != null) onInit();
	}

	public static void ShareLink(string contentURL, string title, string description, string imagePath, Action<bool> callback)
	{
		if (IsInitialized) Debug.Log("FB: would share \"" + title + "\" (" + description + ") " + contentURL + " image " + imagePath);
		if (callback != null) callback(IsInitialized);
	}
}
