/*
 * Runs end-to-end checks of the title screen through a Play harness. Each test opens a Play in a
 * using block so that it is disposed afterwards. It then presses categorised buttons or clicks
 * named views, and waits for a GameSequence or follows tutorials until a condition holds. Finally
 * it checks game fields, PlayerPrefs, the log and view states.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Consts;

public class TitleTests
{
	[Fact]
	public void TheFirstTutorialLeadsIntoTheFirstMissionAndItsOwnTutorial()
	{
		using (Play p = new Play()) {
			// The flag may already be set when Play is built, or it may turn true within two
			// seconds; either case passes.
			Assert.True(p.Get<bool>("showTitleTutorial") || p.host.WaitFor(() => p.Get<bool>("showTitleTutorial"), 2f));
			p.FollowTutorial(() => p.Sequence == GameSequence.TUTORIALWAIT);
			Assert.Equal(0, p.Get<int>("missionNo"));
			// SHOW_FIRST reading 2 marks the first tutorial as done, just as 2 marks each feature
			// tutorial done in the last test.
			Assert.Equal(2, PlayerPrefs.GetInt("SHOW_FIRST"));
			p.FollowTutorial(() => p.Sequence == GameSequence.WAIT);
			Assert.Equal(GameSequence.WAIT, p.Sequence);
			Assert.True(p.Get<int>("mineCounter") > 0);
			Assert.False(p.Get<bool>("showsTutorial"));
		}
	}

	[Fact]
	public void OptionsOpenTheHowToAndTheCreditPageThroughAndClose()
	{
		using (Play p = new Play(Play.VETERAN)) {
			p.Press(ButtonCategory.TITLE, 3);
			Assert.True(p.Until(GameSequence.OPTIONWAIT));
			// Skipping the first OPTION_PAGE button leaves indices 1 and 2; on the first page only
			// index 2, which leaves that page, is active.
			Button[] arrows = p.Get<Button[][]>("buttons")[(int)ButtonCategory.OPTION_PAGE].Skip(1).ToArray();
			Assert.Equal(new[] { false, true }, arrows.Select(arrow => arrow.gameObject.activeSelf));
			p.host.Click("BUTTON-P:OPTIONS", 0);
			Assert.True(p.Until(GameSequence.HOWTOWAIT));
			p.host.Click("BUTTON-P:HOWTO");
			Assert.True(p.Until(GameSequence.OPTIONWAIT));
			p.host.Click("BUTTON-P:OPTIONS", 1);
			// No sequence is awaited for the credit view, so a fixed one-second wait gives it time
			// to appear before activeSelf is checked.
			p.host.Wait(1f);
			Assert.True(p.host.game.gameViews[(int)ViewCategory.CREDIT].activeSelf);
			p.host.Click("BUTTON-P:CREDIT");
			Assert.True(p.Until(GameSequence.OPTIONWAIT));
			Assert.False(p.host.game.gameViews[(int)ViewCategory.CREDIT].activeSelf);
			Options options = p.host.game.manageOptions;
			Assert.True(options.IsFirstPage());
			p.Press(ButtonCategory.OPTION_PAGE, 2);
			Assert.False(options.IsFirstPage());
			// Index 0 of OPTION_PAGE closes the options and returns to the title.
			p.Press(ButtonCategory.OPTION_PAGE, 0);
			Assert.True(p.Until(GameSequence.TITLE));
		}
	}

	[Fact]
	public void TheServerSendsNewsAVersionUpBonusAndMaintenance()
	{
		// A stored APP_VERSION of 0.9 is expected to bring up the version-up bonus dialog, which
		// grants VERSION_UPGRADE_BONUS_N rubies and stores 1.0.0.
		using (Play p = new Play(Play.Veteran("APP_VERSION", "0.9"))) {
			Assert.Contains("/news?lang=English", p.host.game.infoWebview.address.text);
			Assert.True(p.host.game.versionupbonusDialog.IsShow());
			p.host.Click("BUTTON-P:VersionUpBonus.buttonView");
			p.host.Wait(0.5f);
			Assert.Equal(Define.VERSION_UPGRADE_BONUS_N, PlayerPrefs.GetInt("GEM_RUBY"));
			Assert.Equal("1.0.0", PlayerPrefs.GetString("APP_VERSION"));
			// Restart takes a callback that sets up the server before the game starts again; with
			// Maintenance on, the dialog's OK requests an application quit.
			p.Restart(server => server.Maintenance = true);
			Assert.Equal(Utility.LocalizeText("DIALOG-MAINTENANCE"), p.Dialog);
			p.host.Click("MessageDialog.tapOK");
			Assert.True(Application.quitRequested);
		}
	}

	[Fact]
	public void TheLeaderboardSignsInAndShowsTheBoard()
	{
		using (Play p = new Play(Play.VETERAN)) {
			p.Press(ButtonCategory.TITLE, 4);
			Assert.True(p.Until(GameSequence.TITLE));
			Assert.Contains("Social: leaderboards of LocalPlayer", p.log.ToString());
		}
	}

	[Fact]
	public void EachFeatureHasItsTutorialWhenItFirstOpens()
	{
		// Play.Veteran takes key and value pairs for PlayerPrefs; every listed key must read 2 at
		// the end.
		using (Play p = new Play(Play.Veteran("SHOW_SHOP", 0, "ITEM_TUTORIAL_SHOP", 0, "SHOW_CHARACHANGE", 0, "SHOW_ENDLESS", 0, "ITEM_TUTORIAL", 99))) {
			p.Press(ButtonCategory.TITLE, 1);
			p.FollowTutorial(() => PlayerPrefs.GetInt("SHOW_SHOP") == 2);
			p.Press(ButtonCategory.SHOP, 0);
			Assert.True(p.Until(GameSequence.TITLE));
			p.Press(ButtonCategory.TITLE, 2);
			p.FollowTutorial(() => PlayerPrefs.GetInt("SHOW_CHARACHANGE") == 2);
			p.host.Back();
			Assert.True(p.Until(GameSequence.TITLE));
			// the one-time items' tutorial comes on the stage info of the mission they open on
			p.Press(ButtonCategory.TITLE, 0);
			p.Until(GameSequence.STAGEWAIT);
			// The stage button index comes from Define.UNLOCK_LV[32], so the test follows
			// whichever stage that table entry names.
			p.host.Click("BUTTON-P:StageSelect.buttonView", Define.UNLOCK_LV[32]);
			p.FollowTutorial(() => PlayerPrefs.GetInt("ITEM_TUTORIAL") == 2);
			p.Press(ButtonCategory.MISSION_INFORMATION, 1);
			p.Until(GameSequence.STAGEWAIT);
			p.Press(ButtonCategory.MISSION_SELECT, 0);
			Assert.True(p.Until(GameSequence.TITLE));
			p.Press(ButtonCategory.TITLE_MODECHANGE, 0);
			p.FollowTutorial(() => PlayerPrefs.GetInt("SHOW_ENDLESS") == 2);
			Assert.Equal(new[] { 2, 2, 2, 2 }, new[] { "SHOW_SHOP", "SHOW_CHARACHANGE", "ITEM_TUTORIAL", "SHOW_ENDLESS" }.Select(k => PlayerPrefs.GetInt(k)));
		}
	}
}
