/*
 * Three scenario tests, each in its own Play, checked through sequence waits, PlayerPrefs keys and
 * log lines. The endless run checks the saved score, the new-record dialog, the leaderboard report
 * and the gem bonus. The pause test walks through the mission and option pages and then the exit
 * dialog. The last test checks that gems counted during an endless run reach GEM_RUBY when the
 * game is restarted while paused.
 */
using UnityEngine;
using Xunit;
using Consts;

public class EndlessTests
{
	[Fact]
	public void AnEndlessRunEndsWithANewRecordItsBonusAndTheLeaderboard()
	{
		using (Play p = new Play(Play.VETERAN)) {
			// Mode button 0 switches to endless and mode button 1 switches back, so the mode is
			// checked both before and after the run.
			p.Press(ButtonCategory.TITLE_MODECHANGE, 0);
			Assert.True(p.Until(GameSequence.TITLE));
			Assert.Equal(GameMode.ENDLESS, p.Get<GameMode>("gamemode"));
			p.Press(ButtonCategory.TITLE, 0);
			Assert.True(p.Until(GameSequence.STAGEINFOWAIT));
			p.Press(ButtonCategory.MISSION_INFORMATION, 0);
			Assert.True(p.Until(GameSequence.WAIT));
			// Digging continues until any of the three gem counters is above zero, so the run has
			// gems to award, and the result is allowed up to 300 seconds.
			p.Mine(() => p.Get<int>("countRUBY") + p.Get<int>("countEMERALD") + p.Get<int>("countSAPPHIRE") > 0);
			Assert.True(p.Until(GameSequence.GAMERESULTWAIT, 300f));
			long score = p.Get<long>("scoreCounter");
			// The endless high score is saved under SCORE_E_0 as the string form of the long
			// score.
			Assert.Equal(score.ToString(), PlayerPrefs.GetString("SCORE_E_0"));
			Assert.True(p.host.game.newrecordDialog.IsShow());
			Assert.Contains("GameCenter: score " + score + " to", p.log.ToString());
			int bonus = p.Get<int>("endlessbonus");
			Assert.True(bonus > 0 && p.host.game.endlessbonusDialog.IsShow());
			int rubies = PlayerPrefs.GetInt("GEM_RUBY");
			p.CloseDialogs();
			// Closing the dialogs adds the bonus to the saved ruby count, which is why the count
			// is read before and compared after.
			Assert.Equal(rubies + bonus, PlayerPrefs.GetInt("GEM_RUBY"));
			p.Press(ButtonCategory.RESULT, 0);
			Assert.True(p.Until(GameSequence.TITLE));
			p.Press(ButtonCategory.TITLE_MODECHANGE, 1);
			Assert.True(p.Until(GameSequence.TITLE));
			Assert.Equal(GameMode.NORMAL, p.Get<GameMode>("gamemode"));
		}
	}

	[Fact]
	public void ThePauseMenuShowsTheMissionAndOptionsResumesAndLeavesThroughTheWorkExitDialog()
	{
		using (Play p = new Play(Play.Veteran("ONETIME_USED_FILTERING", 0))) {
			p.Press(ButtonCategory.TITLE, 0);
			p.Until(GameSequence.STAGEWAIT);
			p.host.Click("BUTTON-P:StageSelect.buttonView", 2);
			p.Until(GameSequence.STAGEINFOWAIT);
			p.Touch(p.Get<OTItemData[]>("onetimeItemDatas")[0].toggle);
			p.Press(ButtonCategory.MISSION_INFORMATION, 0);
			Assert.True(p.Until(GameSequence.WAIT));
			p.Mine(2);
			p.Press(ButtonCategory.GAME, 0);
			Assert.True(p.Until(GameSequence.PAUSEMENU));
			Assert.Equal(ScoreBoardType.PAUSE, p.host.game.scoreborads[1].IsPause ? ScoreBoardType.PAUSE : ScoreBoardType.EMPTY);
			int battery = p.host.game.battery.count;
			p.Press(ButtonCategory.PAUSE, 3);
			Assert.True(p.Until(GameSequence.MISSIONWAIT));
			MissionLabel label = p.host.game.gameViews[(int)ViewCategory.MISSION].GetComponentInChildren<MissionLabel>();
			float progress = p.host.game.gaugeMission.amount;
			Assert.True(progress > 0f);
			// The percentage label is the gauge amount times 100, rounded; for example, an amount
			// of 0.254 must read 25％.
			Assert.Equal(new[] { "ＭＩＳＳＩＯＮ ＮＯ.3", Mathf.RoundToInt(progress * 100) + "％" }, new[] { label.labelMission.text, label.labelProgress.text });
			p.host.Wait(3f);
			p.host.Click("BUTTON-P:MISSION");
			Assert.True(p.Until(GameSequence.PAUSEMENU));
			p.Press(ButtonCategory.PAUSE, 4);
			Assert.True(p.Until(GameSequence.OPTIONWAIT));
			p.Press(ButtonCategory.OPTION_PAGE, 0);
			Assert.True(p.Until(GameSequence.PAUSEMENU));
			// Visiting the mission and option pages from pause must leave the battery count as it
			// was when the pause menu first opened.
			Assert.Equal(battery, p.host.game.battery.count);
			p.Press(ButtonCategory.PAUSE, 0);
			Assert.True(p.Until(GameSequence.WAIT));
			p.Press(ButtonCategory.GAME, 0);
			p.Until(GameSequence.PAUSEMENU);
			p.Press(ButtonCategory.PAUSE, 1);
			// Leaving from pause with a one-time item switched on must show the
			// WORKEXIT-TEXT-USEONETIMEITEM warning before Yes returns to the title.
			Assert.Contains(Utility.LocalizeText("WORKEXIT-TEXT-USEONETIMEITEM"), p.Dialog);
			p.host.Click("MessageDialog.tapYes");
			Assert.True(p.Until(GameSequence.TITLE));
		}
	}

	[Fact]
	public void GemsOfAnEndlessRunLeftInTheBackgroundSurviveTheAppBeingKilled()
	{
		using (Play p = new Play(Play.VETERAN)) {
			p.Press(ButtonCategory.TITLE_MODECHANGE, 0);
			p.Until(GameSequence.TITLE);
			p.Press(ButtonCategory.TITLE, 0);
			p.Until(GameSequence.STAGEINFOWAIT);
			p.Press(ButtonCategory.MISSION_INFORMATION, 0);
			p.Until(GameSequence.WAIT);
			p.Mine(() => p.Get<int>("countRUBY") > 0);
			int rubies = p.Get<int>("countRUBY");
			// The pause must bring up PAUSEMENU within half a second. Restart then plays the part
			// of the app being killed: the rubies counted in the run must be in GEM_RUBY, and
			// GEMTEMP_RUBY must be gone.
			Engine.Pause(true);
			p.host.Wait(0.5f);
			Assert.Equal(GameSequence.PAUSEMENU, p.Sequence);
			p.Restart();
			Assert.Equal(rubies, PlayerPrefs.GetInt("GEM_RUBY"));
			Assert.False(PlayerPrefs.HasKey("GEMTEMP_RUBY"));
		}
	}
}
