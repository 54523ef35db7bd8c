/*
 * Owns one banner and one interstitial, and gives the continue screen a list type for weighted
 * movie-reward networks. The interstitial must be loaded through RequestLoadInterstitial before
 * ShowInterstitialView can show it. With nothing loaded, ShowInterstitialView reports false at
 * once. Otherwise a coroutine shows the ad, raises InterstitialOpened, waits
 * INTERSTITIAL_VIEW_TIME, raises InterstitialClosed and then reports true.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;

/// <summary>
/// AdMob banner and interstitial, and the movie rewards a continue can use.
/// </summary>
public class MobileAdsManager : MonoBehaviour
{
	public enum MovieRewardType
	{
		Tapjoy,
		Adfurikun
	}

	/// <summary>
	/// A movie-reward network with its weight in the random pick.
	/// </summary>
	public class MovieReward
	{
		public MovieRewardType type;
		private int ratio;

		public MovieReward(MovieRewardType type, int ratio)
		{
			this.type = type;
			this.ratio = ratio;
		}

		/// <summary>
		/// Reads the weight of the argument, not of this instance, so any MovieReward can read
		/// another's weight.
		/// </summary>
		public int GetRatio(MovieReward m)
		{
			return m.ratio;
		}

		public bool GetAvailability(MovieReward m)
		{
			switch (m.type) {
			case MovieRewardType.Tapjoy:
				return TapjoyUnity.Tapjoy.IsConnected;
			case MovieRewardType.Adfurikun:
				// GameObject.Find returns only active objects, so Adfurikun counts as available
				// only while an active object with exactly this name carries the component.
				GameObject obj = GameObject.Find("AdfurikunMovieRewardUtility");
				return obj != null && obj.GetComponent<AdfurikunMovieRewardUtility>() != null;
			}
			return false;
		}

		public static int RatioSum(List<MovieReward> rewards)
		{
			int sum = 0;
			// Weights of 1 and 3 give 4, and an empty list gives 0.
			foreach (MovieReward m in rewards) sum += m.ratio;
			return sum;
		}
	}

	// How long the player looks at an interstitial before closing it (game time).
	private const float INTERSTITIAL_VIEW_TIME = 1.0f;

	public event EventHandler InterstitialOpened;
	public event EventHandler InterstitialClosed;

	private BannerView banner = new BannerView();
	private InterstitialAd interstitial = new InterstitialAd();

	public void ShowBannerView()
	{
		banner.Show();
	}

	public void HideBannerView()
	{
		banner.Hide();
	}

	public void RequestLoadInterstitial()
	{
		interstitial.LoadAd();
	}

	public bool IsInterstitialLoaded()
	{
		return interstitial.IsLoaded();
	}

	public void ShowInterstitialView(Action<bool> shown)
	{
		if (!interstitial.IsLoaded()) {
			shown(false);
			return;
		}
		// Unity runs the coroutine up to its first yield before StartCoroutine returns, so the ad
		// is shown and InterstitialOpened is raised within this call; shown(true) comes only after
		// the wait.
		StartCoroutine(CoShowInterstitial(shown));
	}

	private IEnumerator CoShowInterstitial(Action<bool> shown)
	{
		interstitial.Show();
		if (InterstitialOpened != null) InterstitialOpened(this, EventArgs.Empty);
		// WaitForSeconds counts scaled game time. While Time.timeScale is 0, InterstitialClosed
		// and the callback wait until time runs again.
		yield return new WaitForSeconds(INTERSTITIAL_VIEW_TIME);
		Debug.Log("MobileAdsManager: interstitial closed");
		if (InterstitialClosed != null) InterstitialClosed(this, EventArgs.Empty);
		shown(true);
	}
}
