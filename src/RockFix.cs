using System.Collections.Generic;

/// <summary>
/// A rock placed by hand (a row of CSV/rockfix): on mission lv, column x, depth row y, and every
/// count rows from there when isREPEAT.
/// </summary>
public class RockFix
{
	public int lv;
	public int x;
	public int y;
	public int count = 1;
	public bool isREPEAT;
	public bool isTREASURE;
	public int hardlv;
	public Consts.RockCategory category;
	public Consts.RockType type;

	public RockFix(Dictionary<string, object> row)
	{
		CSVLoader.Fill(this, row);
	}

	/// <summary>
	/// No fixed rock in column x (lv -1).
	/// </summary>
	public RockFix(int x)
	{
		lv = -1;
		this.x = x;
	}
}
