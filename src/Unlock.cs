using System.Collections.Generic;

/// <summary>
/// A feature opened by clearing lv missions (a row of CSV/unlock), with its notice.
/// </summary>
public class Unlock
{
	public int lv;
	public string key;

	public Unlock(Dictionary<string, object> row)
	{
		CSVLoader.Fill(this, row);
	}

	public string message
	{
		get { return Utility.LocalizeText(key); }
	}
}
