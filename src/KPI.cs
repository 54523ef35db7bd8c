/*
 * Each public method passes a fixed event name and its own arguments to Log, which writes one
 * line: "KPI", the name, a colon, then the values joined with commas. The methods share no state
 * and keep nothing between calls, so they can be called in any order and as often as wanted.
 */
using UnityEngine;
using Consts;

/// <summary>
/// Analytics events. The analytics service is not part of this build, so each event is written to
/// the log with its values.
/// </summary>
public static class KPI
{
	public enum ContinueSubEvent { MovieAD, Orichalcum }
	public enum DeathSubEvent { Died }
	public enum GameSettingEvent { LanguageSystem }
	public enum SharePoint { Result }
	public enum UsedOrichalcumType { OnetimeItem, Equip, Continue }

	public static void Continue(GameMode mode, ContinueSubEvent sub, int level) { Log("Continue", mode, sub, level); }
	public static void Death(GameMode mode, DeathSubEvent sub, int level) { Log("Death", mode, sub, level); }
	public static void Interstitial(int milliseconds) { Log("Interstitial", milliseconds); }
	public static void LeaderBoard(long highScore) { Log("LeaderBoard", highScore); }
	public static void OrichalcumContinue(GameMode mode, int count) { Log("OrichalcumContinue", mode, count); }
	public static void OrichalcumEquipment(string name) { Log("OrichalcumEquipment", name); }
	public static void OrichalcumOneTimeItem(string name) { Log("OrichalcumOneTimeItem", name); }
	public static void OrichalcumTrade(RockType gem, int price) { Log("OrichalcumTrade", gem, price); }
	public static void PurchasePromptDialog(bool yes) { Log("PurchasePromptDialog", yes); }
	public static void PurchasePromptEquipment(string name) { Log("PurchasePromptEquipment", name); }
	public static void PurchasePromptOneTimeItem(GameMode mode, int level) { Log("PurchasePromptOneTimeItem", mode, level); }
	public static void PurchasePromptTrade(RockType gem, int price) { Log("PurchasePromptTrade", gem, price); }
	public static void Setting(GameSettingEvent ev, string value) { Log("Setting", ev, value); }
	public static void Share(SharePoint point, string service, string text) { Log("Share", point, service, text); }
	public static void ShareResult(GameMode mode, string service, int level, long score) { Log("ShareResult", mode, service, level, score); }
	public static void ShopEquipment(string name) { Log("ShopEquipment", name); }
	public static void ShopStatus(PowerUpType type, int rank) { Log("ShopStatus", type, rank); }
	public static void ShopTrade(RockType price, RockType gem, int count) { Log("ShopTrade", price, gem, count); }
	public static void UnlockCharacter(string name) { Log("UnlockCharacter", name); }
	public static void UsedOrichalcum(UsedOrichalcumType type, string name, int orichalcum) { Log("UsedOrichalcum", type, name, orichalcum); }
	/// <summary>
	/// This overload puts the literal "Trade" where the other overload puts a UsedOrichalcumType,
	/// so both log under the same event name; UsedOrichalcum(gem, 3) logs "KPI UsedOrichalcum:
	/// Trade, " then the gem, then ", 3".
	/// </summary>
	public static void UsedOrichalcum(RockType gem, int orichalcum) { Log("UsedOrichalcum", "Trade", gem, orichalcum); }

	static void Log(string ev, params object[] values)
	{
		// string.Join calls ToString on each value. Enums print their member names, bools print
		// True or False, and a null name prints as nothing. For example, Continue(mode,
		// ContinueSubEvent.MovieAD, 5) logs "KPI Continue: " then the mode, then ", MovieAD, 5".
		Debug.Log("KPI " + ev + ": " + string.Join(", ", values));
	}
}
