// The start program: runs the game from its first scene to the title, then takes typed commands,
// one a line, until the game quits or the input ends.
using System;
using UnityEngine;

public static class Program
{
	const string COMMANDS = "commands: tap <left|right|burst|pause|tutorial|stage|play|select|skip|area number> | press <button category> <slot> | click <object name> [n] | stick <left|right|down> | back | wait <seconds> | show | quit";

	public static int Main(string[] args)
	{
		for (int i = 0; i + 1 < args.Length; i += 2) {
			string setting = args[i] == "--save" ? "GAME_SAVE_DIR" : args[i] == "--seed" ? "GAME_RANDOM_SEED" : args[i] == "--language" ? "GAME_LANGUAGE" : null;
			if (setting == null) {
				Console.WriteLine("options: --save <folder> --seed <number> --language <SystemLanguage name>");
				return 1;
			}
			Environment.SetEnvironmentVariable(setting, args[i + 1]);
		}
		GameHost host = new GameHost();
		host.WaitFor(() => host.game != null && host.Sequence == Consts.GameSequence.TITLE, 120f);
		host.Wait(1f);
		Console.WriteLine(host.Show());
		Console.WriteLine(COMMANDS);
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null) {
			string[] word = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (word.Length == 0) {
				continue;
			}
			bool done = Run(host, word);
			if (!done) {
				Console.WriteLine(COMMANDS);
			}
		}
		host.Stop();
		return 0;
	}

	/// <summary>
	/// One command; a tap, press, click or back key is followed by 0.4 s of play so its
	/// effect shows. False when the command is not understood.
	/// </summary>
	static bool Run(GameHost host, string[] word)
	{
		int area;
		int slot;
		float seconds;
		Consts.ButtonCategory category;
		bool acted;
		switch (word[0]) {
		case "tap":
			if (word.Length < 2 || !(GameHost.AREAS.TryGetValue(word[1], out area) || int.TryParse(word[1], out area))) {
				return false;
			}
			acted = host.Tap(area);
			break;
		case "press":
			if (word.Length < 3 || !Enum.TryParse(word[1], true, out category) || !int.TryParse(word[2], out slot)) {
				return false;
			}
			acted = host.Press(category, slot);
			break;
		case "click":
			if (word.Length < 2) {
				return false;
			}
			acted = host.Click(word[1], word.Length > 2 && int.TryParse(word[2], out slot) ? slot : 0);
			break;
		case "stick":
			if (word.Length < 2 || (word[1] != "left" && word[1] != "right" && word[1] != "down")) {
				return false;
			}
			host.Stick(word[1] == "down" ? "Vertical" : "Horizontal", word[1] == "right" ? 1f : -1f);
			acted = true;
			break;
		case "back":
			host.Back();
			acted = true;
			break;
		case "wait":
			if (word.Length < 2 || !float.TryParse(word[1], out seconds)) {
				return false;
			}
			host.Wait(seconds);
			return true;
		case "show":
			Console.WriteLine(host.Show());
			return true;
		case "quit":
			Application.Quit();
			return true;
		default:
			return false;
		}
		if (!acted) {
			Console.WriteLine("nothing there to touch: " + string.Join(" ", word));
		}
		host.Wait(0.4f);
		return true;
	}
}
