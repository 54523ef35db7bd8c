using System.Collections.Generic;

/// <summary>
/// A playable character (a row of CSV/character): its bonuses, and the condition that unlocks it:
/// the counter named by condition reaching value (in the game mode given by mode: 0 any, 1 normal,
/// 2 endless).
/// </summary>
public class Character
{
	public int id;
	public string titleKey = string.Empty;
	public string titleEn = string.Empty;
	public int version;
	public int power;
	public int battery;
	public int alchemy;
	public string condition = string.Empty;
	public int mode;
	public long value;

	public Character(Dictionary<string, object> row)
	{
		CSVLoader.Fill(this, row);
	}

	public string title
	{
		get { return Utility.LocalizeText(titleKey); }
	}

	/// <summary>
	/// -999 when the condition is met, else the counter's current value.
	/// </summary>
	public long IsCharacterUnlocked(Storage storage, bool isNormalMode, long stagescore, int depth, int goldnum, int brknum, int burnum, int skinid)
	{
		long current = 0;
		if (mode == 0 || mode == (isNormalMode ? 1 : 2)) {
			switch (condition) {
			case "CELL":	current = storage.LoadTotalCell(); break;
			case "DEPTH":	current = depth; break;
			case "SHARE":	current = storage.LoadCheckShare(); break;
			}
		}
		return current >= value ? -999L : current;
	}
}
