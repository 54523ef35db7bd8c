/*
 * Gates three entry points on isDebuggable: each returns at once when the flag is true, and
 * otherwise does nothing further.
 */
using UnityEngine;

/// <summary>
/// AnalyticsÇêßå‰Ç∑ÇÈçsàóÇâÒ
/// </summary>
public class AnalyticsManager : MonoBehaviour {
	public bool isDebuggable = false;

	public void Start() {
		if (!CanAnalytics()) return;
	}

	public void Stop() {
		if (!CanAnalytics()) return;
	}

	public void SendTracking(string name) {
		if (!CanAnalytics()) return;
	}

	private bool CanAnalytics() {
		return !isDebuggable;
	}
}
