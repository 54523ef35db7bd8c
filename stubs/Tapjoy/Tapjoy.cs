// Stand-in for the Tapjoy Unity SDK: connects at once, placements always get content, and a shown placement
// stays up for 1 s of game time (run on the scene's "TapjoyUnity" object), then is dismissed. No network.
using System;
using System.Collections;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static bool IsConnected { get; private set; }

		public static void Connect()
		{
			IsConnected = true;
			Debug.Log("Tapjoy: connected");
		}
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement> OnRewardRequest;

		public readonly string name;
		private readonly bool rewarded;
		private bool available;
		private bool showing;

		public TJPlacement(string name, bool rewarded)
		{
			this.name = name;
			this.rewarded = rewarded;
		}

		public void RequestContent()
		{
			available = Tapjoy.IsConnected;
		}

		public bool IsContentAvailable()
		{
			return available;
		}

		public bool IsContentReady()
		{
			return available && !showing;
		}

		public void ShowContent()
		{
			showing = true;
			GameObject go = GameObject.Find("TapjoyUnity");
			TapjoyComponent runner = go.GetComponent<TapjoyComponent>() ?? go.AddComponent<TapjoyComponent>();
			runner.StartCoroutine(Show());
		}

		private IEnumerator Show()
		{
			Debug.Log("Tapjoy: showing " + name);
			if (OnContentShow != null) OnContentShow(this);
			yield return new WaitForSeconds(1f);
			if (rewarded && OnRewardRequest != null) OnRewardRequest(this);
			available = false;
			showing = false;
			Debug.Log("Tapjoy: dismissed " + name);
			if (OnContentDismiss != null) OnContentDismiss(this);
		}
	}

	// Runs the placements' display on the SDK's scene object.
	public class TapjoyComponent : MonoBehaviour
	{
	}
}
