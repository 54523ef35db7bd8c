using UnityEngine;
using Consts;

/// <summary>
/// The game's save data on PlayerPrefs: gems, progress, purchases, counters, tutorial states and
/// what the server told us. MasterSave writes it to disk.
/// </summary>
public class Storage
{
	/// <summary>
	/// Gems of an endless run that the app was killed in (see SaveGemTemp) are kept now.
	/// </summary>
	public Storage()
	{
		bool restored = false;
		for (RockType gem = RockType.RUBY; gem <= RockType.ORICHALCUM; gem++) {
			int count = Get("GEMTEMP_" + gem);
			if (count > 0) {
				SaveGem(gem, count);
				if (gem == RockType.ORICHALCUM) SaveLocalOrichalcum(count);
				restored = true;
			}
		}
		if (restored) {
			ResetTemp();
			MasterSave();
		}
	}

	static int Get(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
	static void Set(string key, int value) { PlayerPrefs.SetInt(key, value); }
	static bool GetBool(string key) { return PlayerPrefs.GetInt(key, 0) != 0; }
	static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

	public void MasterSave() { PlayerPrefs.Save(); }

	// Gems. SaveGem adds (a negative count takes away), kept within 0..NGEM_MAX (PGEM_MAX for
	// orichalcum).
	public int LoadGem(RockType gem) { return Get("GEM_" + gem); }
	public void SaveGem(RockType gem, int add)
	{
		int max = gem == RockType.ORICHALCUM ? Define.PGEM_MAX : Define.NGEM_MAX;
		Set("GEM_" + gem, Mathf.Clamp(LoadGem(gem) + add, 0, max));
	}

	// The gem counts of the endless run in progress, kept apart until the run ends (ResetTemp)
	public void SaveGemTemp(RockType gem, int count) { Set("GEMTEMP_" + gem, count); }
	public void MasterSaveTemp() { PlayerPrefs.Save(); }
	public void ResetTemp()
	{
		for (RockType gem = RockType.RUBY; gem <= RockType.ORICHALCUM; gem++) {
			PlayerPrefs.DeleteKey("GEMTEMP_" + gem);
		}
	}

	// Orichalcum found in play and not yet sent to the server; Save adds
	public int LoadLocalOrichalcum() { return Get("LOCAL_ORICHALCUM"); }
	public void SaveLocalOrichalcum(int add) { Set("LOCAL_ORICHALCUM", Mathf.Max(LoadLocalOrichalcum() + add, 0)); }
	public void ResetLocalOrichalcum() { Set("LOCAL_ORICHALCUM", 0); }

	// Server account and the market receipt not yet accepted by the server ("" = none)
	public string LoadAccessCode() { return PlayerPrefs.GetString("ACCESS_CODE", string.Empty); }
	public void SaveAccessCode(string code) { PlayerPrefs.SetString("ACCESS_CODE", code); }
	public string LoadSecretKey() { return PlayerPrefs.GetString("SECRET_KEY", string.Empty); }
	public void SaveSecretKey(string key) { PlayerPrefs.SetString("SECRET_KEY", key); }
	public string LoadReceipt() { return PlayerPrefs.GetString("RECEIPT", string.Empty); }
	public void SaveReceipt(string receipt) { PlayerPrefs.SetString("RECEIPT", receipt); }
	public string LoadAppVersion() { return PlayerPrefs.GetString("APP_VERSION", string.Empty); }
	public void SaveAppVersion(string version) { PlayerPrefs.SetString("APP_VERSION", version); }

	// Ad ratios from the server
	public void SaveAdRatio(int tapjoy, int adfurikun, int interstitialTime, int interstitialCount)
	{
		Set("ADRATIO_TAPJOY", tapjoy);
		Set("ADRATIO_ADFURIKUN", adfurikun);
		Set("ADRATIO_INTERSTITIAL_TIME", interstitialTime);
		Set("ADRATIO_INTERSTITIAL_COUNT", interstitialCount);
	}
	public int LoadAdRatioTapjoy() { return Get("ADRATIO_TAPJOY"); }
	public int LoadAdRatioAdfurikun() { return Get("ADRATIO_ADFURIKUN"); }
	public int LoadAdRatioInterstitialTime() { return Get("ADRATIO_INTERSTITIAL_TIME"); }
	public int LoadAdRatioInterstitialCount() { return Get("ADRATIO_INTERSTITIAL_COUNT"); }

	// Unlock levels from the server: characters, shop items and one-time items up to these
	// versions are available
	public int LoadUnlockCharacter() { return Get("UNLOCK_CHARACTER"); }
	public void SaveUnlockCharacter(int version) { Set("UNLOCK_CHARACTER", version); }
	public int LoadUnlockItem() { return Get("UNLOCK_ITEM"); }
	public void SaveUnlockItem(int version) { Set("UNLOCK_ITEM", version); }
	public int LoadUnlockMission() { return Get("UNLOCK_MISSION"); }
	public void SaveUnlockMission(int version) { Set("UNLOCK_MISSION", version); }

	// Characters: 0 locked, 1 unlocked, AUTOMATA_UNLOCK_NEW unlocked and not seen yet; character 0
	// is unlocked from the start
	public int LoadUnlockCharaList(int id) { return Get("CHARA_" + id, id == 0 ? 1 : 0); }
	public void SaveUnlockCharaList(int id, int state) { Set("CHARA_" + id, state); }

	// Progress. The mission size is the number of missions cleared in order (the next new one);
	// the clear stage is the size whose unlock notices have been handled.
	public int LoadMissionSize() { return Get("MISSION_SIZE"); }
	public void SaveMission(int missionNo, bool cleared)
	{
		if (cleared && missionNo == LoadMissionSize()) Set("MISSION_SIZE", missionNo + 1);
	}
	public int LoadClearStage() { return Get("CLEAR_STAGE"); }
	public void SaveClearStage(int size) { Set("CLEAR_STAGE", size); }
	public int LoadNextMission() { return Get("NEXT_MISSION", -1); }
	public void SaveNextMission(int page) { Set("NEXT_MISSION", page); }
	public int LoadLastPage() { return Get("LAST_PAGE"); }
	public void SaveLastPage(int page) { Set("LAST_PAGE", page); }
	public bool LoadUnlockGate(int id) { return id == 0 || GetBool("GATE_" + id); }
	public void SaveUnlockGate(int id) { SetBool("GATE_" + id, true); }
	public int LoadEndlessLV() { return Get("ENDLESS_LV"); }
	public void SaveEndlessLV(int lv) { Set("ENDLESS_LV", lv); }

	// Shop: power-up kit ranks (0 none .. 5 all bought), equipment owned and in use
	public int LoadPowerUpKitRank(PowerUpType type) { return Get("PUK_" + type); }
	public void SavePowerUpKit(PowerUpType type, int rank) { Set("PUK_" + type, rank + 1); }
	public bool LoadHasEquipment(EquipmentType type) { return GetBool("EQUIP_HAS_" + type); }
	public void SaveHasEquipment(EquipmentType type) { SetBool("EQUIP_HAS_" + type, true); }
	public EquipmentType LoadUseEquipment() { return (EquipmentType)Get("EQUIP_USE"); }
	public bool LoadUseEquipment(EquipmentType type) { return LoadUseEquipment() == type; }
	public void SaveUseEquipment(EquipmentType type) { Set("EQUIP_USE", (int)type); }

	// First game over: 0 none yet (the continue is free), 2 just now, 3 its notice shown (the free
	// continue stays on offer), 10 the free continue used, 20 the notice that continues cost
	// orichalcum shown
	public int LoadFirstGameOver() { return Get("FIRST_GAMEOVER"); }
	public void SaveFirstGameOver(int state) { Set("FIRST_GAMEOVER", state); }
	public bool IsFirstGameOver() { return LoadFirstGameOver() == 0; }
	public bool IsTrialContinue() { return LoadFirstGameOver() == 3; }

	// Notices and tutorials: 0 not shown, 1 due, 2 done (endless: 3 after the first endless run)
	public int LoadShowFirst() { return Get("SHOW_FIRST"); }
	public void SaveShowFirst(int state) { Set("SHOW_FIRST", state); }
	public int LoadShowShop() { return Get("SHOW_SHOP"); }
	public void SaveShowShop(int state) { Set("SHOW_SHOP", state); }
	public int LoadShowEndless() { return Get("SHOW_ENDLESS"); }
	public void SaveShowEndless(int state) { Set("SHOW_ENDLESS", state); }
	public int LoadShowModeChange() { return Get("SHOW_MODECHANGE"); }
	public void SaveShowModeChange(int state) { Set("SHOW_MODECHANGE", state); }
	public int LoadShowCharaChange() { return Get("SHOW_CHARACHANGE"); }
	public void SaveShowCharaChange(int state) { Set("SHOW_CHARACHANGE", state); }
	public bool LoadShowStatus() { return GetBool("SHOW_STATUS"); }
	public void SaveShowStatus(bool show) { SetBool("SHOW_STATUS", show); }
	public bool LoadTutorial() { return GetBool("TUTORIAL"); }
	public void SaveIntroduction(bool seen) { SetBool("INTRODUCTION", seen); }

	// Settings and prompts
	public bool LoadEverPlay() { return GetBool("EVERYPLAY"); }
	public void SaveEverPlay(bool use) { SetBool("EVERYPLAY", use); }
	public int LoadStoreReviewCount() { return Get("REVIEW_COUNT"); }
	public void SaveStoreReviewCount(int count) { Set("REVIEW_COUNT", count); }
	public int LoadStoreReviewCountEndless() { return Get("REVIEW_COUNT_ENDLESS"); }
	public void SaveStoreReviewCountEndless(int count) { Set("REVIEW_COUNT_ENDLESS", count); }
	public bool LoadStoreReviewEnd() { return GetBool("REVIEW_END"); }
	public void SaveStoreReviewEnd(bool end) { SetBool("REVIEW_END", end); }
	public bool IsCheckLeaderboard() { return GetBool("CHECK_LEADERBOARD"); }
	public void SaveCheckLeaderboard(int check) { Set("CHECK_LEADERBOARD", check); }
	public int LoadCheckShare() { return Get("CHECK_SHARE"); }
	public void SaveCheckShare(int count) { Set("CHECK_SHARE", count); }

	// Totals
	public int LoadTotalBurst() { return Get("TOTAL_BURST"); }
	public void SaveTotalBurst(int n) { Set("TOTAL_BURST", n); }
	public int LoadTotalCell() { return Get("TOTAL_CELL"); }
	public void SaveTotalCell(int n) { Set("TOTAL_CELL", n); }
	public int LoadTotalDepthMeter() { return Get("TOTAL_DEPTH"); }
	public void SaveTotalDepthMeter(int n) { Set("TOTAL_DEPTH", n); }
	public int LoadTotalEndlessPlay() { return Get("TOTAL_ENDLESS_PLAY"); }
	public void SaveTotalEndlessPlay(int n) { Set("TOTAL_ENDLESS_PLAY", n); }
	public int LoadTotalWorkPlay() { return Get("TOTAL_WORK_PLAY"); }
	public void SaveTotalWorkPlay(int n) { Set("TOTAL_WORK_PLAY", n); }
	public int LoadTotalEquipBuy() { return Get("TOTAL_EQUIP_BUY"); }
	public void SaveTotalEquipBuy(int n) { Set("TOTAL_EQUIP_BUY", n); }
	public int LoadTotalGemNum() { return Get("TOTAL_GEM"); }
	public void SaveTotalGemNum(int n) { Set("TOTAL_GEM", n); }
	public int LoadTotalGemTrade() { return Get("TOTAL_TRADE"); }
	public void SaveTotalGemTrade(int n) { Set("TOTAL_TRADE", n); }
	public int LoadTotalGemTradeCount() { return Get("TOTAL_TRADE_COUNT"); }
	public void SaveTotalGemTradeCount(int n) { Set("TOTAL_TRADE_COUNT", n); }
	public long LoadTotalScore() { return long.Parse(PlayerPrefs.GetString("TOTAL_SCORE", "0")); }
	public void SaveTotalScore(long score) { PlayerPrefs.SetString("TOTAL_SCORE", score.ToString()); }
}
