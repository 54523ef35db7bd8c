using System;
using System.Linq;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The start program's scene for one test: its own save folder (with any save data given), the game
/// server stand-in, and the game brought to its title screen.
/// </summary>
public sealed class Play : IDisposable
{
	/// <summary>
	/// A player past every first-time tutorial who has cleared the first missions.
	/// </summary>
	public static readonly object[] VETERAN = {
		"SHOW_FIRST", 2, "SHOW_SHOP", 2, "ITEM_TUTORIAL_SHOP", 2, "SHOW_ENDLESS", 3, "SHOW_MODECHANGE", 2,
		"SHOW_CHARACHANGE", 2, "ITEM_TUTORIAL", 2, "MISSION_SIZE", 4, "CLEAR_STAGE", 4, "SCORE_N_0", "100",
		"SCORE_N_1", "100", "SCORE_N_2", "100", "SCORE_N_3", "100",
	};

	/// <summary>
	/// The veteran's save with more save data on top.
	/// </summary>
	public static object[] Veteran(params object[] more)
	{
		return VETERAN.Concat(more).ToArray();
	}

	public readonly string dir;
	public readonly StringWriter log = new StringWriter();
	public GameHost host;

	public Play(params object[] save) : this(null, true, save)
	{
	}

	public Play(string folder, bool server, params object[] save)
	{
		dir = folder ?? Path.Combine(Path.GetTempPath(), "mining-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir);
		Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", "7");
		Debug.output = log;
		Engine.Reset();
		for (int i = 0; i < save.Length; i += 2) {
			if (save[i + 1] is int) {
				PlayerPrefs.SetInt((string)save[i], (int)save[i + 1]);
			} else {
				PlayerPrefs.SetString((string)save[i], (string)save[i + 1]);
			}
		}
		PlayerPrefs.Save();
		host = new GameHost(server);
		if (server) {
			ToTitle();
		}
	}

	/// <summary>
	/// The start-up runs to the title, where the player closes the server's news.
	/// </summary>
	void ToTitle()
	{
		host.WaitFor(() => host.game != null && host.Sequence == Consts.GameSequence.TITLE, 60f);
		host.Wait(1f);
		host.Click("InfoWebView.tapClose");
		host.Wait(0.5f);
	}

	/// <summary>
	/// Quits and starts the game again on the same save folder, as a second launch.
	/// </summary>
	public void Restart(Action<GameServer.Server> setup = null)
	{
		host.Stop();
		host = new GameHost(true);
		if (setup != null) {
			setup(host.server);
		}
		ToTitle();
	}

	/// <summary>
	/// From the title through the stage map and stage info into the stage with that index.
	/// </summary>
	public void StartStage(int stage)
	{
		Press(Consts.ButtonCategory.TITLE, 0);
		Until(Consts.GameSequence.STAGEWAIT);
		host.Click("BUTTON-P:StageSelect.buttonView", stage);
		Until(Consts.GameSequence.STAGEINFOWAIT);
		Press(Consts.ButtonCategory.MISSION_INFORMATION, 0);
		Until(Consts.GameSequence.WAIT);
	}

	/// <summary>
	/// Taps right and left in turn while the run takes taps, until that many rocks are broken.
	/// </summary>
	public void Mine(int breaks)
	{
		Mine(() => Get<int>("breakCounter") >= breaks);
	}

	public void Mine(Func<bool> done)
	{
		for (int i = 0; i < 200 && !done() && (Sequence == Consts.GameSequence.WAIT || Sequence == Consts.GameSequence.PROCESS || Sequence == Consts.GameSequence.GAMESTOP); i++) {
			host.Tap(i % 2);
			host.Wait(0.4f);
		}
	}

	/// <summary>
	/// Does what the tutorial on screen asks: taps the area it points at, or anywhere.
	/// </summary>
	public void FollowTutorial(Func<bool> done)
	{
		Tutorial tutorial = host.game.tutorial;
		for (int i = 0; i < 60 && !done(); i++) {
			int area = tutorial.CanTouchArea();
			host.Tap(!tutorial.IsCheck() ? 1000 : area < 0 ? 0 : area);
			host.Wait(0.5f);
		}
	}

	public Consts.GameSequence Sequence { get { return host.Sequence; } }

	/// <summary>
	/// A GameManager field the screen shows through its views.
	/// </summary>
	public T Get<T>(string field)
	{
		return (T)typeof(GameManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(host.game);
	}

	public bool Until(Consts.GameSequence sequence, float seconds = 30f)
	{
		return host.WaitFor(() => host.Sequence == sequence, seconds);
	}

	public void Press(Consts.ButtonCategory category, int slot)
	{
		host.Press(category, slot);
		host.Wait(0.5f);
	}

	/// <summary>
	/// A finger on that object, then half a second of play.
	/// </summary>
	public void Touch(Component part)
	{
		UICamera.Press(part.gameObject);
		host.Wait(0.5f);
	}

	/// <summary>
	/// The button a view built for itself under that part.
	/// </summary>
	public void TouchButton(Component owner)
	{
		Touch(owner.GetComponentInChildren<Button>());
	}

	/// <summary>
	/// The back key closes the open popups, the top one first.
	/// </summary>
	public void CloseDialogs()
	{
		for (int i = 0; i < 5 && Get<System.Collections.Generic.List<MonoBehaviour>>("popupDialogStack").Count > 0; i++) {
			host.Back();
			host.Wait(0.5f);
		}
	}

	public string Dialog { get { return host.game.messageDialog.IsVisible() ? host.game.messageDialog.message.text : null; } }

	public void Dispose()
	{
		host.Stop();
		Engine.Reset();
		Directory.Delete(dir, true);
	}
}
