using Soomla.Store;

/// <summary>
/// The orichalcum packs sold in the store (item id, market product id, amount, price in yen).
/// </summary>
public class OrichalcumStoreAssets : IStoreAssets
{
	public VirtualCurrencyPack[] GetCurrencyPacks()
	{
		return new VirtualCurrencyPack[] {
			Pack(1, 10, 120),
			Pack(2, 30, 360),
			Pack(3, 60, 720),
			Pack(4, 120, 1440),
		};
	}

	private static VirtualCurrencyPack Pack(int no, int amount, double price)
	{
		return new VirtualCurrencyPack("orichalcum_pack_" + no, new PurchaseWithMarket("orichalcum.pack" + no, price), amount, amount + " Orichalcum");
	}
}
