/*
 * Tests that set a rock directly in the running scene, then tap and check the mining counters and
 * flags. Place rewrites the rocks[0, 0] object in place, so a test that needs a second rock calls
 * Restart and StartStage before placing it again.
 */
using UnityEngine;
using Xunit;
using Consts;

/// <summary>
/// The rules the jobs rest on, each through the running scene.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// Puts a rock of that kind where the next tap on the right column mines.
	/// </summary>
	static Rock Place(Play p, RockCategory category, RockType type, int hardlv)
	{
		// Category, type and hardness are changed on the existing Rock, which is returned so
		// callers can check its other fields.
		Rock rock = p.Get<Rock[,]>("rocks")[0, 0];
		rock.category = category;
		rock.type = type;
		rock.hardlv = hardlv;
		return rock;
	}

	[Fact]
	public void HardRocksWearDownAndPayTheirHardnessAndUnbreakableOnesGiveWayOnlyInABurst()
	{
		using (Play p = new Play(Play.VETERAN)) {
			p.StartStage(0);
			Place(p, RockCategory.JEWEL, RockType.RUBY, 2);
			p.host.Tap(0);
			// With hardlv 2, the first two taps break nothing and the third does. The ruby count
			// then becomes 1 plus HARDLV_ALCHEMY[2].
			p.host.Tap(0);
			p.host.Wait(0.5f);
			Assert.Equal(0, p.Get<int>("breakCounter"));
			p.host.Tap(0);
			p.host.Wait(0.5f);
			Assert.Equal(1, p.Get<int>("breakCounter"));
			Assert.Equal(1 + Define.HARDLV_ALCHEMY[2], p.Get<int>("countRUBY"));

			p.Restart();
			p.StartStage(0);
			Place(p, RockCategory.DEATH, RockType.UNBREAK, 0);
			p.host.Tap(0);
			p.host.Wait(0.5f);
			Assert.Equal(0, p.Get<int>("breakCounter"));
			// The UNBREAK rock survived a plain tap. A full meter and a tap on the burst area set
			// usesSpecialRock, after which the next tap breaks the rock and counts one burst.
			p.host.game.burst.ToFullMeter();
			p.host.Tap(GameHost.AREAS["burst"]);
			p.host.Wait(0.5f);
			Assert.True(p.Get<bool>("usesSpecialRock"));
			p.host.Tap(0);
			p.host.Wait(0.5f);
			Assert.Equal(1, p.Get<int>("breakCounter"));
			Assert.Equal(1, p.Get<int>("burstCount"));
		}
	}

	[Fact]
	public void AReverseRockSwapsTheSidesOfTheTapsAndTheStick()
	{
		using (Play p = new Play(Play.VETERAN)) {
			p.StartStage(0);
			Place(p, RockCategory.OTHER, RockType.REVERSE, 0);
			p.host.Tap(0);
			p.host.Wait(0.5f);
			Assert.True(p.Get<bool>("switchesReverse"));
			// After the REVERSE rock, stick input of +1 on Horizontal must give mineTapAreaOld 1.
			p.host.Stick("Horizontal", 1f);
			p.host.Wait(0.5f);
			Assert.Equal(1, p.Get<int>("mineTapAreaOld"));
		}
	}

	[Fact]
	public void DurableEquipmentKeepsTheAutomatonAliveThroughWater()
	{
		using (Play p = new Play(Play.Veteran("MISSION_SIZE", 7, "CLEAR_STAGE", 7, "SCORE_N_6", "1", "EQUIP_HAS_DEATHGUARD", 1, "EQUIP_USE", (int)EquipmentType.DEATHGUARD))) {
			p.StartStage(6);
			// The water rock must report checkEquip, and with the death guard equipped the tap
			// must leave the game alive in WAIT.
			Assert.True(Place(p, RockCategory.DEATH, RockType.WATER, 0).checkEquip);
			p.host.Tap(0);
			p.host.Wait(1f);
			Assert.False(p.Get<bool>("isDeathState"));
			Assert.Equal(GameSequence.WAIT, p.Sequence);
		}
	}

	[Fact]
	public void ASpendTheServerRefusesLeavesTheGameOnStageInfo()
	{
		using (Play p = new Play(Play.Veteran("ONETIME_USED_FILTERING", 1, "GEM_ORICHALCUM", 10))) {
			p.Press(ButtonCategory.TITLE, 0);
			p.Until(GameSequence.STAGEWAIT);
			p.host.Click("BUTTON-P:StageSelect.buttonView", 2);
			p.Until(GameSequence.STAGEINFOWAIT);
			p.Touch(p.Get<OTItemData[]>("onetimeItemDatas")[0].toggle);
			p.Press(ButtonCategory.MISSION_INFORMATION, 0);
			// The local GEM_ORICHALCUM of 10 does not cover the spend. SHOP-SHORTAGE must show,
			// the local count must drop to 0, and OK returns to STAGEINFOWAIT.
			p.host.Wait(1f);
			Assert.Equal(Utility.LocalizeText("SHOP-SHORTAGE"), p.Dialog);
			Assert.Equal(0, PlayerPrefs.GetInt("GEM_ORICHALCUM"));
			p.host.Click("MessageDialog.tapOK");
			Assert.True(p.Until(GameSequence.STAGEINFOWAIT));
			// with nothing left, starting asks to buy orichalcum
			p.Press(ButtonCategory.MISSION_INFORMATION, 0);
			Assert.Equal(Utility.LocalizeText("CONTINUE-SHORTAGE-DIALOG"), p.Dialog);
			p.host.Click("MessageDialog.tapYes");
			Assert.True(p.Until(GameSequence.PURCHASEWAIT));
		}
	}
}
