// Stand-in for the Google Mobile Ads (AdMob) Unity plugin: a banner that keeps its shown state and an
// interstitial that loads at once. No ad is requested from the network.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		private bool shown;

		public void Show()
		{
			if (!shown) Debug.Log("AdMob: banner shown");
			shown = true;
		}

		public void Hide()
		{
			if (shown) Debug.Log("AdMob: banner hidden");
			shown = false;
		}
	}

	public class InterstitialAd
	{
		private bool loaded;

		public void LoadAd()
		{
			loaded = true;
			Debug.Log("AdMob: interstitial loaded");
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		// An interstitial is shown once; it must be loaded again for the next show.
		public void Show()
		{
			loaded = false;
			Debug.Log("AdMob: interstitial shown");
		}
	}
}
