using System.Collections.Generic;

/// <summary>
/// The gate in front of a page of missions (a row of CSV/gate): value stars from the page before
/// open it.
/// </summary>
public class Gate
{
	public int value;

	public Gate(Dictionary<string, object> row)
	{
		CSVLoader.Fill(this, row);
	}
}
