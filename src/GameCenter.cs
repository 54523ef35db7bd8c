using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Sign-in, leaderboards (one per endless level) and character achievements through Unity's Social API.
/// </summary>
public static class GameCenter
{
	private const string LEADERBOARD_ENDLESS = "leaderboard_endless_lv";
	private const string ACHIEVEMENT_CHARACTER = "achievement_character_";

	private static bool activated = false;

	// Sign-in waits for this (the platform is set up during the SDK start-up).
	public static void Activate()
	{
		activated = true;
		Debug.Log("GameCenter: activated");
	}

	public static void GameSignIn(GenURL genURL, Action callback)
	{
		if (!activated) {
			Debug.Log("GameCenter: sign-in before Activate");
			return;
		}
		Social.localUser.Authenticate(success => {
			Debug.Log("GameCenter: sign-in " + (success ? Social.localUser.userName : "failed"));
			if (success) {
				EasyStorage.SaveGPGSignIn(1);
				callback();
			}
		});
	}

	public static bool IsSignIn()
	{
		return Social.localUser.authenticated;
	}

	public static void ReportScore(int lv, long score)
	{
		string board = LEADERBOARD_ENDLESS + lv;
		Social.ReportScore(score, board, success => Debug.Log("GameCenter: score " + score + " to " + board + ": " + success));
	}

	public static void ShowLeaderBoard()
	{
		Social.ShowLeaderboardUI();
	}

	// Reports an achievement for every unlocked character, one a frame.
	public static IEnumerator UnlockCheck(Character[] characters, Storage storage, GameManager gm)
	{
		for (int i = 0; i < characters.Length; i++) {
			if (storage.LoadUnlockCharaList(i) != 0) {
				Social.ReportProgress(ACHIEVEMENT_CHARACTER + characters[i].id, 100.0, success => {});
				yield return null;
			}
		}
	}

	// Back from the background: a player who chose to sign in but is not signed in signs in again.
	public static IEnumerator OnResume()
	{
		yield return null;
		if (activated && !IsSignIn() && EasyStorage.LoadGPGSignIn() != 0) {
			Social.localUser.Authenticate(success => Debug.Log("GameCenter: resume sign-in " + success));
		}
	}
}
