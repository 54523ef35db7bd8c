// Stand-in for Unity's Social API as GameCenter uses it: the local player signs in at once, reported scores
// are kept in memory (best per leaderboard), the leaderboard UI is logged.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Social
	{
		public class LocalUser
		{
			public bool authenticated { get; private set; }
			public string userName { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				userName = "LocalPlayer";
				callback(true);
			}
		}

		public static readonly LocalUser localUser = new LocalUser();
		private static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			if (localUser.authenticated && (!scores.TryGetValue(board, out best) || score > best)) scores[board] = score;
			callback(localUser.authenticated);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (localUser.authenticated) Debug.Log("Social: achievement " + achievementID + " " + progress + "%");
			callback(localUser.authenticated);
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social: leaderboards of " + localUser.userName + " (" + scores.Count + ")");
			foreach (KeyValuePair<string, long> s in scores) Debug.Log("Social:   " + s.Key + " " + s.Value);
		}
	}
}
