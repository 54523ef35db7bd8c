using System.Collections.Generic;

/// <summary>
/// A hint shown on the result board (a row of CSV/hint).
/// </summary>
public class Hint
{
	public string key;

	public Hint(Dictionary<string, object> row)
	{
		CSVLoader.Fill(this, row);
	}

	public string text
	{
		get { return Utility.LocalizeText(key); }
	}
}
