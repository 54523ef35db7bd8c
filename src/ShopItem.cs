using System.Collections.Generic;

/// <summary>
/// What a shop row gives (up to four enchants) and what it costs (gemcount1), from the columns
/// "enchant1.etype", "gemcount1.count", ...
/// </summary>
public class ShopItem
{
	public Enchant enchant1 = new Enchant();
	public Enchant enchant2 = new Enchant();
	public Enchant enchant3 = new Enchant();
	public Enchant enchant4 = new Enchant();
	public GemCount gemcount1 = new GemCount();

	public ShopItem()
	{
	}

	public ShopItem(Dictionary<string, object> row)
	{
		CSVLoader.Fill(enchant1, row, "enchant1.");
		CSVLoader.Fill(enchant2, row, "enchant2.");
		CSVLoader.Fill(enchant3, row, "enchant3.");
		CSVLoader.Fill(enchant4, row, "enchant4.");
		CSVLoader.Fill(gemcount1, row, "gemcount1.");
	}
}
