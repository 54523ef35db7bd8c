/*
 * Checks that meeting a character's unlock condition during a run records CHARA_1 and brings up
 * the character dialog. It then checks that choosing that character on the select screen makes it
 * the automaton's character. Each phase begins from the sequence that the previous phase waited
 * for.
 */
using UnityEngine;
using Xunit;
using Consts;

public class CharacterTests
{
	[Fact]
	public void ACharacterUnlockedByItsConditionIsAnnouncedAndThenChosen()
	{
		using (Play p = new Play(Play.Veteran("TOTAL_CELL", 25))) {
			p.StartStage(0);
			p.Mine(10);
			Assert.True(p.Until(GameSequence.GAMERESULTWAIT));
			CharacterDialog dialog = p.Get<CharacterDialog>("characterDialog");
			Assert.True(p.host.WaitFor(() => dialog.IsShow(), 10f));
			Assert.NotEqual(0, PlayerPrefs.GetInt("CHARA_1"));
			p.host.Click("CharacterDialog.tapClose");
			p.Press(ButtonCategory.RESULT, 0);
			Assert.True(p.Until(GameSequence.TITLE));

			p.Press(ButtonCategory.TITLE, 2);
			Assert.True(p.Until(GameSequence.CHARACHANGEWAIT));
			p.host.Click("CharacterSelect.taps[2]");
			// A tap on the third slot must leave the dialog closed, while a tap on the second slot
			// (CHARA_1, set above) must open it within a one-second wait.
			Assert.False(dialog.IsShow());
			p.host.Click("CharacterSelect.taps[1]");
			p.host.Wait(1f);
			Assert.True(dialog.IsShow());
			p.host.Click("CharacterDialog.tapSelect");
			p.host.Back();
			Assert.True(p.Until(GameSequence.TITLE));
			Automata automata = p.Get<Automata>("automata");
			// Assert.Same requires the very instance held in characters[1], not just an equal one.
			Assert.Same(p.Get<Character[]>("characters")[1], automata.character);
			p.StartStage(0);
			Assert.Equal("AUTOMATA-01-STANDBY", automata.name(AutomataStatus.STANDBY));
		}
	}
}
