/*
 * Scenario tests of the result screen and of what outlasts a run: sharing, ads, saved scores
 * across a Restart, the store review prompt, and death by a water rock. ClearFirstMission starts
 * stage 0, mines ten times and waits for the result, and most of the tests start from there.
 */
using UnityEngine;
using Xunit;
using Consts;

public class ResultTests
{
	static void ClearFirstMission(Play p)
	{
		p.StartStage(0);
		p.Mine(10);
		Assert.True(p.Until(GameSequence.GAMERESULTWAIT));
	}

	[Fact]
	public void AResultIsSharedAndCountsTowardTheSharingCharacter()
	{
		using (Play p = new Play(Play.Veteran("EVERYPLAY", 1))) {
			ClearFirstMission(p);
			// With EVERYPLAY seeded as 1, the clear must end a recording, as shown in the log.
			Assert.Contains("Everyplay: recording stopped", p.log.ToString());
			p.Press(ButtonCategory.RESULT, 4);
			Assert.True(p.Until(GameSequence.GAMERESULTWAIT));
			long score = p.Get<long>("scoreCounter");
			// Result button 4 shares. The log must show the Twitter text built from SHARE-TEXT and
			// the score, CHECK_SHARE must become 1, and a screenshot file must exist at
			// ScreenCapture.path.
			Assert.Contains("SocialConnector: would share to Twitter: " + string.Format(Utility.LocalizeText("SHARE-TEXT"), score), p.log.ToString());
			Assert.Equal(1, PlayerPrefs.GetInt("CHECK_SHARE"));
			Assert.True(System.IO.File.Exists(ScreenCapture.path));
			// the share unlocks the sharing character, whose dialog comes up
			Assert.NotEqual(0, PlayerPrefs.GetInt("CHARA_3"));
			p.CloseDialogs();
			p.Press(ButtonCategory.RESULT, 6);
			p.Until(GameSequence.GAMERESULTWAIT);
			// Buttons 6 and 7 are checked only through their log lines.
			Assert.Contains("FB: would share", p.log.ToString());
			p.Press(ButtonCategory.RESULT, 7);
			p.Until(GameSequence.GAMERESULTWAIT);
			Assert.Contains("Everyplay: would upload", p.log.ToString());
		}
	}

	[Fact]
	public void ProgressLastsBetweenLaunchesAndAdsComeAtTheirPace()
	{
		using (Play p = new Play(Play.VETERAN)) {
			Assert.Contains("AdMob: banner shown", p.log.ToString());
			ClearFirstMission(p);
			Assert.Contains("AdMob: banner hidden", p.log.ToString());
			int rubies = p.Get<int>("countRUBY");
			p.Press(ButtonCategory.RESULT, 0);
			p.Until(GameSequence.TITLE);
			ClearFirstMission(p);
			p.Press(ButtonCategory.RESULT, 0);
			p.Until(GameSequence.TITLE);
			p.host.Wait(1f);
			// every third interstitial chance after the first shows one
			Assert.Contains("AdMob: interstitial shown", p.log.ToString());
			int saved = PlayerPrefs.GetInt("GEM_RUBY");
			// The saved count is at least the first run's rubies because both clears added to
			// GEM_RUBY; after Restart, Storage.LoadGem must read the same count back.
			Assert.True(saved >= rubies && rubies > 0);
			p.Restart();
			Assert.Equal(saved, new Storage().LoadGem(RockType.RUBY));
			// SCORE_N_1 must read exactly "100", while SCORE_N_0 must parse to more than 100.
			Assert.Equal("100", PlayerPrefs.GetString("SCORE_N_1"));
			Assert.True(long.Parse(PlayerPrefs.GetString("SCORE_N_0")) > 100);
			Assert.Equal("English", Localization.language);
		}
	}

	[Fact]
	public void TheStoreReviewPromptComesAtItsIntervalAndEndsForGood()
	{
		using (Play p = new Play(Play.Veteran("REVIEW_COUNT", Define.REVIEW_INTERVAL_WORK - 1, "MISSION_SIZE", 5, "CLEAR_STAGE", 5))) {
			ClearFirstMission(p);
			// REVIEW_COUNT is seeded one short of REVIEW_INTERVAL_WORK, so this clear reaches the
			// interval and shows the prompt. tapA must then set REVIEW_END to 1 and reset the
			// count to 0.
			Assert.Equal(Utility.LocalizeText("STORE-REVIEW-DIALOG"), p.Dialog);
			p.host.Click("MessageDialog.tapA");
			Assert.Equal(1, PlayerPrefs.GetInt("REVIEW_END"));
			Assert.Equal(0, PlayerPrefs.GetInt("REVIEW_COUNT"));
		}
	}

	[Fact]
	public void AWaterRockEndsTheRunWithAShortCircuit()
	{
		using (Play p = new Play(Play.Veteran("MISSION_SIZE", 7, "CLEAR_STAGE", 7, "SCORE_N_6", "1"))) {
			p.StartStage(6);
			// Mining stops on death, after which the message must show a short circuit and the
			// automaton must be DOWN.
			p.Mine(() => p.Get<bool>("isDeathState"));
			Assert.True(p.Until(GameSequence.GAMERESULTWAIT));
			Assert.True(p.host.game.message.IsShorted());
			Assert.Equal(AutomataStatus.DOWN, p.Get<Automata>("automata").status);
		}
	}
}
