using System;
using TapjoyUnity;
using UnityEngine;

/// <summary>
/// Wraps the Tapjoy SDK: the connection and the offerwall, video (directs) and announcement placements.
/// </summary>
public class TapjoyManager
{
	private TJPlacement offers;
	private TJPlacement directs;
	private TJPlacement announces;
	// The placement on screen, null when none.
	private TJPlacement showing;
	private Action<bool> directsOpened;
	private Action<bool> directsCompleted;

	public void Enable()
	{
		Tapjoy.Connect();
		offers = new TJPlacement("offerwall", false);
		directs = new TJPlacement("directs", true);
		announces = new TJPlacement("announce", false);
		TJPlacement.OnContentShow += ContentShow;
		TJPlacement.OnRewardRequest += RewardRequest;
		TJPlacement.OnContentDismiss += ContentDismiss;
		offers.RequestContent();
		directs.RequestContent();
		announces.RequestContent();
	}

	public void Disable()
	{
		TJPlacement.OnContentShow -= ContentShow;
		TJPlacement.OnRewardRequest -= RewardRequest;
		TJPlacement.OnContentDismiss -= ContentDismiss;
	}

	public bool IsConnected()
	{
		return Tapjoy.IsConnected;
	}

	public void ShowOffers()
	{
		Show(offers);
	}

	public void ShowDirects()
	{
		ShowDirects(null, null);
	}

	// opened(true) when the video is on screen (false when it cannot be shown); completed(true) when it
	// earned its reward, completed(false) when it closed without one.
	public void ShowDirects(Action<bool> opened, Action<bool> completed)
	{
		directsOpened = opened;
		directsCompleted = completed;
		if (!Show(directs)) {
			directsCompleted = null;
			Call(ref directsOpened, false);
		}
	}

	public void ShowAnnounces()
	{
		Show(announces);
	}

	public bool IsShowing()
	{
		return showing != null;
	}

	public bool IsDirectsContentAvailable()
	{
		return directs.IsContentAvailable();
	}

	public bool IsDirectsContentReady()
	{
		return directs.IsContentReady();
	}

	private bool Show(TJPlacement placement)
	{
		if (showing != null || !placement.IsContentReady()) {
			Debug.Log("TapjoyManager: " + placement.name + " not ready");
			return false;
		}
		showing = placement;
		placement.ShowContent();
		return true;
	}

	private void ContentShow(TJPlacement placement)
	{
		if (placement == directs) Call(ref directsOpened, true);
	}

	private void RewardRequest(TJPlacement placement)
	{
		if (placement == directs) Call(ref directsCompleted, true);
	}

	private void ContentDismiss(TJPlacement placement)
	{
		if (placement != showing) return;
		if (placement == directs) Call(ref directsCompleted, false);
		showing = null;
		// A shown placement has used its content; ask for the next.
		placement.RequestContent();
	}

	// Calls a callback once.
	private static void Call(ref Action<bool> callback, bool result)
	{
		Action<bool> c = callback;
		callback = null;
		if (c != null) c(result);
	}
}
