using System.Collections.Generic;

/// <summary>
/// One tutorial page (a row of CSV/tutorial). stage is the tutorial's stage + 1 (negative for the
/// menu tutorials); touch is 1 when a tap on the tutorial turns the page, 0 when the page waits for
/// a tap on the highlighted area or button (or is the last).
/// </summary>
public class TutorialData
{
	public int stage;
	public int touch;

	public TutorialData(Dictionary<string, object> row)
	{
		CSVLoader.Fill(this, row);
	}
}
