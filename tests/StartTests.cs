/*
 * Start-up tests: sign-up on a first launch and sign-in with the stored ACCESS_CODE after a
 * Restart, the network error dialog when there is no server, and the exit dialog opened by the
 * back key on the title.
 */
using UnityEngine;
using Xunit;
using Consts;

public class StartTests
{
	[Fact]
	public void AFirstLaunchSignsUpAndTheNextSignsInWithTheStoredCode()
	{
		using (Play p = new Play()) {
			Assert.Equal(GameSequence.TITLE, p.Sequence);
			string code = PlayerPrefs.GetString("ACCESS_CODE");
			// A new account's server balance must be 0, and the same code must survive the
			// Restart.
			Assert.Equal(0, p.host.server[code]);
			p.Restart();
			Assert.Equal(GameSequence.TITLE, p.Sequence);
			Assert.Equal(code, PlayerPrefs.GetString("ACCESS_CODE"));
		}
	}

	[Fact]
	public void WithNoServerTheStartUpShowsTheNetworkErrorAndEnds()
	{
		using (Play p = new Play(null, false)) {
			// This waits up to 60 seconds both for game to exist and for its dialog to be visible,
			// since either may come late.
			Assert.True(p.host.WaitFor(() => p.host.game != null && p.host.game.messageDialog.IsVisible(), 60f));
			MessageDialog dialog = p.host.game.messageDialog;
			Assert.Equal(Utility.LocalizeText("DIALOG-NETERR"), dialog.message.text);
			Assert.True(p.host.Click("MessageDialog.tapOK"));
			Assert.True(p.host.WaitFor(() => Application.quitRequested, 5f));
		}
	}

	[Fact]
	public void TheBackKeyOnTheTitleOpensTheExitDialogAndYesQuits()
	{
		using (Play p = new Play(Play.VETERAN)) {
			p.host.Back();
			MessageDialog dialog = p.host.game.messageDialog;
			// The exit dialog is matched by its text because the same MessageDialog serves other
			// messages.
			Assert.True(p.host.WaitFor(() => dialog.IsVisible() && dialog.message.text == Utility.LocalizeText("DIALOG-EXIT-TEXT"), 5f));
			Assert.True(p.host.Click("MessageDialog.tapYes"));
			Assert.True(Application.quitRequested);
		}
	}
}
