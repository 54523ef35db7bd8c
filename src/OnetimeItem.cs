using System.Collections.Generic;

/// <summary>
/// An item bought for one run (CSV/onetimeitem, rows in the order of the index constants). Its
/// texts are the keys ONETIMEITEM-&lt;name&gt;-NAME / -EXPLAIN; server is the orichalcum item it is
/// paid with; it is offered once the server's mission unlock level reaches version.
/// </summary>
public class OnetimeItem
{
	public const int FILTERING = 0;
	public const int HUKUTSU = 1;
	public const int PANDRA = 2;
	public const int SNOWMAN = 3;
	public const int TENKEI = 4;
	public const int YARIKURI = 5;

	public string name = string.Empty;
	public int price;
	public int version;
	public string server = string.Empty;

	bool selected;

	public static OnetimeItem[] LoadTable()
	{
		using (CSVLoader loader = new CSVLoader("CSV/onetimeitem")) {
			List<Dictionary<string, object>> rows = loader.convert();
			OnetimeItem[] items = new OnetimeItem[rows.Count];
			for (int i = 0; i < items.Length; i++) {
				items[i] = new OnetimeItem();
				CSVLoader.Fill(items[i], rows[i]);
			}
			return items;
		}
	}

	public string GetOnetimeName() { return name; }
	public string GetNameEn() { return name; }
	public string GetName() { return Utility.LocalizeText("ONETIMEITEM-" + name + "-NAME"); }
	public string GetExplain() { return Utility.LocalizeText("ONETIMEITEM-" + name + "-EXPLAIN"); }
	public int GetConsumeOrichalcumNum() { return price; }
	public Network.VirtualCurrencyItem GetVirtualCurrencyItem() { return Network.StringToItem(server).Value; }
	public bool IsUnlock(int unlockMission) { return version <= unlockMission; }
	public bool IsSelected() { return selected; }
	public void SetSelected(bool selected) { this.selected = selected; }
}
