using UnityEngine;

/// <summary>
/// Item-related save data: the one-time item and shop tutorial states, and which one-time items
/// have had their free first use.
/// </summary>
public class StorageItem
{
	/// <summary>
	/// One-time item tutorial: 99 not due, 1 due (set on the mission where the items open), 2 done.
	/// </summary>
	public int LoadTutorial() { return PlayerPrefs.GetInt("ITEM_TUTORIAL", 99); }
	public void SaveTutorial(int state) { PlayerPrefs.SetInt("ITEM_TUTORIAL", state); }

	/// <summary>
	/// Shop tutorial: 0 not started, 1 started (the shop button pulses), 2 shop left after it.
	/// </summary>
	public int LoadTutorialShop() { return PlayerPrefs.GetInt("ITEM_TUTORIAL_SHOP", 0); }
	public void SaveTutorialShop(int state) { PlayerPrefs.SetInt("ITEM_TUTORIAL_SHOP", state); }

	/// <summary>
	/// Whether the one-time item has been used before; until then it costs nothing.
	/// </summary>
	public bool UsedOnetimeItem(string name) { return PlayerPrefs.GetInt("ONETIME_USED_" + name, 0) != 0; }
	public void SaveUsedOnetimeItem(string name) { PlayerPrefs.SetInt("ONETIME_USED_" + name, 1); }
}
