using System;
using UnityEngine;

/// <summary>
/// Results per mission (best score and stars) and per endless level (best score and depth).
/// </summary>
public class StorageMission
{
	public void MasterSave() { PlayerPrefs.Save(); }

	public long LoadScoreN(int missionNo) { return GetLong("SCORE_N_" + missionNo); }

	/// <summary>
	/// Stars of a mission: 0 not cleared, 1 cleared, 2 with half of rateMAX, 3 with rateMAX
	/// (Define.BADGE_*).
	/// </summary>
	public int LoadRate(int missionNo) { return PlayerPrefs.GetInt("RATE_N_" + missionNo, 0); }

	/// <summary>
	/// Records a clear; the best score and the best stars are kept.
	/// </summary>
	public void SaveScoreN(int missionNo, long score, long rateMAX)
	{
		int rate = score >= rateMAX ? Define.BADGE_GOLD : (score * 2 >= rateMAX ? Define.BADGE_SILVER : Define.BADGE_BRONZE);
		PlayerPrefs.SetString("SCORE_N_" + missionNo, Math.Max(score, LoadScoreN(missionNo)).ToString());
		PlayerPrefs.SetInt("RATE_N_" + missionNo, Math.Max(rate, LoadRate(missionNo)));
	}

	/// <summary>
	/// Stars of the Define.STAGE_COUNT missions from firstStage on.
	/// </summary>
	public int GetStarCount(int firstStage)
	{
		int stars = 0;
		for (int i = firstStage; i < firstStage + Define.STAGE_COUNT; i++) {
			stars += LoadRate(i);
		}
		return stars;
	}

	public long LoadScoreE(int lv) { return GetLong("SCORE_E_" + lv); }
	public int LoadDepth(int lv) { return PlayerPrefs.GetInt("DEPTH_E_" + lv, 0); }

	public void SaveScoreE(int lv, long score, int depth)
	{
		PlayerPrefs.SetString("SCORE_E_" + lv, score.ToString());
		PlayerPrefs.SetInt("DEPTH_E_" + lv, depth);
	}

	/// <summary>
	/// The record to beat at an endless level: the best score at this level or a harder one.
	/// </summary>
	public long LoadHiScoreE(int lv)
	{
		long best = 0;
		for (int i = lv; i < Define.ENDLESSBONUS_OFFSET.Length; i++) {
			best = Math.Max(best, LoadScoreE(i));
		}
		return best;
	}

	static long GetLong(string key) { return long.Parse(PlayerPrefs.GetString(key, "0")); }
}
