/*
 * Scenario tests of normal play: clearing a mission and saving its gems, an unlock announced on a
 * clear, and the continue offers after the battery runs out. The continues go from the free trial,
 * through a movie, to orichalcum payment, and finally to none. RunOutOfBattery is shared by the
 * last two tests and ends in RECHARGEWAIT or in a death result.
 */
using UnityEngine;
using Xunit;
using Consts;

public class PlayTests
{
	[Fact]
	public void ANormalMissionIsClearedAndItsGemsSaved()
	{
		using (Play p = new Play(Play.VETERAN)) {
			p.StartStage(0);
			p.Mine(10);
			Assert.True(p.Until(GameSequence.GAMERESULTWAIT));
			int rubies = p.Get<int>("countRUBY");
			Assert.True(rubies > 0);
			p.Press(ButtonCategory.RESULT, 0);
			Assert.True(p.Until(GameSequence.TITLE));
			Assert.Equal(rubies, PlayerPrefs.GetInt("GEM_RUBY"));
			Assert.True(PlayerPrefs.GetInt("CLEAR_STAGE") >= 4);
		}
	}

	[Fact]
	public void AClearThatReachesAnUnlockLevelAnnouncesTheUnlock()
	{
		// Seeded with CLEAR_STAGE at 3, a clear of stage 3 must raise it to 4 and announce
		// UNLOCK-CHARACHANGE.
		using (Play p = new Play(Play.Veteran("MISSION_SIZE", 3, "CLEAR_STAGE", 3))) {
			p.StartStage(3);
			p.Mine(() => false);
			Assert.True(p.Until(GameSequence.INFORMATIONIN));
			Assert.Equal(Utility.LocalizeText("UNLOCK-CHARACHANGE"), p.Dialog);
			Assert.Equal(4, PlayerPrefs.GetInt("CLEAR_STAGE"));
		}
	}

	/// <summary>
	/// Digs mission 2 past half its goal and waits for the battery to run out.
	/// </summary>
	static void RunOutOfBattery(Play p)
	{
		p.Mine(12);
		// This waits up to 300 seconds for either end state, then one more second before the
		// caller checks the popup.
		p.host.WaitFor(() => p.Sequence == GameSequence.RECHARGEWAIT || (p.Sequence == GameSequence.GAMERESULTWAIT && p.Get<bool>("isDeathState")), 300f);
		p.host.Wait(1f);
	}

	[Fact]
	public void AfterAnEmptyBatteryTheFirstContinueIsAFreeTrialThatCanBeDeclined()
	{
		using (Play p = new Play(Play.VETERAN)) {
			p.StartStage(1);
			RunOutOfBattery(p);
			Assert.Equal(GameSequence.RECHARGEWAIT, p.Sequence);
			Assert.Equal(Utility.LocalizeText("CONTINUE-ORICHALCUM-TRIAL"), p.Get<PopupManager[]>("managePopups")[(int)PopupCategory.RECHARGE].explain.text);
			Assert.Equal(Utility.LocalizeText("FIRSTGAMEOVER-TEXT-1"), p.Dialog);
			p.CloseDialogs();
			// CONTINUE button 2 declines, so the game must move to the result view.
			p.Press(ButtonCategory.CONTINUE, 2);
			Assert.True(p.Until(GameSequence.GAMERESULTWAIT));
			Assert.True(p.host.game.gameViews[(int)ViewCategory.RESULT].activeSelf);
		}
	}

	[Fact]
	public void LaterContinuesArePaidByAMovieOnceAndThenWithOrichalcumOrDeclined()
	{
		using (Play p = new Play(Play.Veteran("FIRST_GAMEOVER", 20))) {
			string code = PlayerPrefs.GetString("ACCESS_CODE");
			p.host.server[code] = 10;
			p.Restart();
			p.StartStage(1);
			RunOutOfBattery(p);
			// With FIRST_GAMEOVER seeded and 10 on the server, CONTINUE button 1 leaves the
			// balance at 10. After that, button 1 is hidden, and button 0 refills the battery and
			// takes 2 × CONTINUE_BASE.
			p.Press(ButtonCategory.CONTINUE, 1);
			Assert.True(p.Until(GameSequence.WAIT));
			Assert.Equal(10, p.host.server[code]);
			RunOutOfBattery(p);
			Assert.False(p.Get<Button[][]>("buttons")[(int)ButtonCategory.CONTINUE][1].gameObject.activeSelf);
			p.Press(ButtonCategory.CONTINUE, 0);
			Assert.True(p.Until(GameSequence.WAIT));
			Assert.Equal((int)p.host.game.battery.max, p.host.game.battery.count);
			Assert.Equal(10 - 2 * Define.CONTINUE_BASE, p.host.server[code]);
			// the next continue costs more than is left, so none is offered
			RunOutOfBattery(p);
			Assert.Equal(GameSequence.GAMERESULTWAIT, p.Sequence);
		}
	}
}
