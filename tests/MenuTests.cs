/*
 * Tests of the stage-select gate, the stage info popup and the power-up shop. Each starts from a
 * Play seeded with chosen PlayerPrefs values and is checked through dialogs, saved keys, and state
 * read again after a Restart.
 */
using UnityEngine;
using Xunit;
using Consts;

public class MenuTests
{
	[Fact]
	public void AGateOpensWithEnoughStarsAndOtherwiseSaysWhatIsShortAndStaysOpen()
	{
		using (Play p = new Play(Play.Veteran("MISSION_SIZE", 12, "CLEAR_STAGE", 12, "RATE_N_0", 3))) {
			p.Press(ButtonCategory.TITLE, 0);
			Assert.True(p.Until(GameSequence.STAGEWAIT));
			// The first cell carries no gate, so the lookup must give null.
			Assert.Null(p.Get<StageCell[]>("stagecellLists")[0].GetComponentInChildren<StageGate>());
			p.TouchButton(p.Get<StageCell[]>("stagecellLists")[1].GetComponentInChildren<StageGate>());
			// With only RATE_N_0 at 3, the gate must refuse through GATE-SHORTAGE-1, formatted
			// with 1, 15, 3 and 18, and must not save GATE_1.
			Assert.StartsWith(string.Format(Utility.LocalizeText("GATE-SHORTAGE-1"), 1, 15, 3, 18), p.Dialog);
			Assert.False(PlayerPrefs.HasKey("GATE_1"));
		}
		// With RATE_N_0 through RATE_N_5 all at 3, the same tap opens the gate. GATE_1 becomes 1,
		// the NEXT-MISSION dialog follows, and after Quit and Restart the second cell has no gate.
		using (Play p = new Play(Play.Veteran("MISSION_SIZE", 12, "CLEAR_STAGE", 12, "RATE_N_0", 3, "RATE_N_1", 3, "RATE_N_2", 3, "RATE_N_3", 3, "RATE_N_4", 3, "RATE_N_5", 3))) {
			p.Press(ButtonCategory.TITLE, 0);
			p.Until(GameSequence.STAGEWAIT);
			p.TouchButton(p.Get<StageCell[]>("stagecellLists")[1].GetComponentInChildren<StageGate>());
			p.host.Wait(1f);
			Assert.Equal(1, PlayerPrefs.GetInt("GATE_1"));
			Assert.Equal(Utility.LocalizeText("NEXT-MISSION"), p.Dialog);
			p.CloseDialogs();
			p.Press(ButtonCategory.PAGE, 1);
			// Page button 1 is remembered in LAST_PAGE.
			Assert.Equal(1, PlayerPrefs.GetInt("LAST_PAGE"));
			Application.Quit();
			p.Restart();
			p.Press(ButtonCategory.TITLE, 0);
			p.Until(GameSequence.STAGEWAIT);
			Assert.Null(p.Get<StageCell[]>("stagecellLists")[1].GetComponentInChildren<StageGate>());
		}
	}

	[Fact]
	public void StageInfoHelpsShowsItsGemsTakesTheRecordingSwitchAndOneTimeItemsFreeOnceThenPaid()
	{
		using (Play p = new Play(Play.Veteran("ONETIME_USED_HUKUTSU", 1))) {
			// The server balance for this access code is set to 7, and Restart must bring it into
			// GEM_ORICHALCUM.
			p.host.server[PlayerPrefs.GetString("ACCESS_CODE")] = 7;
			p.Restart();
			Assert.Equal(7, PlayerPrefs.GetInt("GEM_ORICHALCUM"));
			p.Press(ButtonCategory.TITLE, 0);
			p.Until(GameSequence.STAGEWAIT);
			p.host.Click("BUTTON-P:StageSelect.buttonView", 2);
			Assert.True(p.Until(GameSequence.STAGEINFOWAIT));
			PopupManager popup = p.Get<PopupManager[]>("managePopups")[(int)PopupCategory.STAGEINFO];
			p.Press(ButtonCategory.MISSION_INFORMATION, 2);
			Assert.True(popup.help.IsShow());
			p.CloseDialogs();
			// the gem icon marks the mission's ruby and emerald, and explains them when tapped
			StageInfo gems = popup.GetComponentInChildren<StageInfo>();
			Assert.Equal(new[] { true, true, false, false }, System.Array.ConvertAll(gems.gems, g => g.activeSelf));
			p.TouchButton(gems);
			Assert.True(popup.help.IsShow());
			p.CloseDialogs();
			p.Touch(p.host.game.toggleEveryPlay);
			Assert.Equal(1, PlayerPrefs.GetInt("EVERYPLAY"));
			OTItemData[] items = p.Get<OTItemData[]>("onetimeItemDatas");
			p.Touch(items[0].toggle);
			p.Touch(items[1].toggle);
			// ONETIME_USED_HUKUTSU was seeded as used and ONETIME_USED_FILTERING was not, so of
			// the two items switched on only one is charged. The label reads 5, and starting takes
			// the server balance from 7 to 2, with GEM_ORICHALCUM following.
			Assert.Equal(string.Format(Utility.LocalizeText("ONETIMEITEM-PRICE"), 5), p.Get<UILabel>("labeOnetimePrice").text);
			p.Press(ButtonCategory.MISSION_INFORMATION, 0);
			Assert.True(p.Until(GameSequence.WAIT));
			Assert.Equal(2, p.host.server[PlayerPrefs.GetString("ACCESS_CODE")]);
			Assert.Equal(2, PlayerPrefs.GetInt("GEM_ORICHALCUM"));
			Assert.Equal(1, PlayerPrefs.GetInt("ONETIME_USED_FILTERING"));
		}
	}

	[Fact]
	public void APowerUpKitBoughtWithGemsRaisesItsLevelAndTheStatusDisplayStaysOpen()
	{
		using (Play p = new Play(Play.Veteran("GEM_RUBY", 15))) {
			p.Press(ButtonCategory.TITLE, 1);
			Assert.True(p.Until(GameSequence.SHOPWAIT));
			p.Press(ButtonCategory.SHOP, 1);
			Assert.True(p.Until(GameSequence.SHOPWAIT));
			// Shop button 1 turns status mode on; POWER button 1 must then leave the sequence at
			// SHOPWAIT, while POWER button 0 opens the kit dialog.
			Assert.True(p.Get<bool>("showsStatusMode"));
			p.Press(ButtonCategory.SHOP_TAB, 0);
			p.Press(ButtonCategory.SHOP_STATUS_POWER, 1);
			Assert.Equal(GameSequence.SHOPWAIT, p.Sequence);
			p.Press(ButtonCategory.SHOP_STATUS_POWER, 0);
			Assert.True(p.Until(GameSequence.PUKDIALOGWAIT));
			p.Press(ButtonCategory.SHOP_DIALOG, 0);
			Assert.True(p.Until(GameSequence.SHOPWAIT));
			// Buying the kit raises PUK_POWER to 1 and takes rubies from 15 to 5, and the
			// status-mode flag must survive a Quit and Restart.
			Assert.Equal(1, PlayerPrefs.GetInt("PUK_POWER"));
			Assert.Equal(5, PlayerPrefs.GetInt("GEM_RUBY"));
			Assert.Equal((ButtonType)(96 + 1), p.Get<Button[][]>("buttons")[(int)ButtonCategory.SHOP_STATUS_POWER][1].type);
			Application.Quit();
			p.Restart();
			Assert.True(p.Get<bool>("showsStatusMode"));
		}
	}
}
