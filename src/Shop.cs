using System.Collections.Generic;

/// <summary>
/// A shop row (CSV/shop; id is its index): a power-up kit rank (ids 5 * PowerUpType + rank - 1),
/// an equipment, a gem trade or an orichalcum pack. lv is the number of cleared missions that opens
/// it and version the server unlock level it needs; server names the orichalcum item it is paid
/// with.
/// </summary>
public class Shop
{
	public int id = -1;
	public Consts.ShopType type;
	public Consts.EquipmentType etype;
	public int lv;
	public int version;
	public string nameKey = string.Empty;
	public string nameEn = string.Empty;
	public string server = string.Empty;
	public ShopItem item;

	public Shop(Dictionary<string, object> row)
	{
		CSVLoader.Fill(this, row);
		item = new ShopItem(row);
	}

	/// <summary>
	/// An empty row of the given ShopType.
	/// </summary>
	public Shop(int type)
	{
		this.type = (Consts.ShopType)type;
		item = new ShopItem();
	}

	/// <summary>
	/// The localised name; a trade's and a pack's hold {0} for the amount.
	/// </summary>
	public string name
	{
		get { return Utility.LocalizeText(nameKey); }
	}
}
