// Stand-in for the Soomla Unity3D store (in-app billing): holds the game's currency packs; every purchase
// answers unpaid (cancelled) unless a test sets SoomlaStore.PurchaseAnswer. Nothing reaches a market.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Soomla
{
	public static class SoomlaUtils
	{
		public static void LogDebug(string tag, string message)
		{
			UnityEngine.Debug.Log(tag + ": " + message);
		}
	}
}

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		VirtualCurrencyPack[] GetCurrencyPacks();
	}

	public class MarketItem
	{
		public string ProductId;
		public double Price;
		public string MarketPriceAndCurrency;

		public MarketItem(string productId, double price)
		{
			ProductId = productId;
			Price = price;
		}
	}

	public abstract class PurchaseType
	{
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem(productId, price);
		}
	}

	public class PurchasableVirtualItem
	{
		public string ItemId;
		public string Name;
		public PurchaseType PurchaseType;
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;

		public VirtualCurrencyPack(string itemId, PurchaseType purchaseType, int currencyAmount, string name)
		{
			ItemId = itemId;
			PurchaseType = purchaseType;
			CurrencyAmount = currencyAmount;
			Name = name;
		}
	}

	public static class StoreEvents
	{
		public static Action OnSoomlaStoreInitialized;
		public static Action OnBillingSupported;
		public static Action OnBillingNotSupported;
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished;
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action<int> OnUnexpectedStoreError;
	}

	public static class StoreInfo
	{
		public static List<VirtualCurrencyPack> CurrencyPacks = new List<VirtualCurrencyPack>();
	}

	public static class SoomlaStore
	{
		private const string TAG = "SOOMLA SoomlaStore";

		public static bool Initialized { get; private set; }

		// Test hook: productId -> receipt; null (or a null receipt) leaves the purchase unpaid.
		public static Func<string, string> PurchaseAnswer;

		public static void Initialize(IStoreAssets assets)
		{
			StoreInfo.CurrencyPacks = new List<VirtualCurrencyPack>(assets.GetCurrencyPacks());
			Initialized = true;
			SoomlaUtils.LogDebug(TAG, "initialized with " + StoreInfo.CurrencyPacks.Count + " currency packs");
			if (StoreEvents.OnBillingSupported != null) StoreEvents.OnBillingSupported();
			if (StoreEvents.OnSoomlaStoreInitialized != null) StoreEvents.OnSoomlaStoreInitialized();
		}

		public static void RefreshMarketItemsDetails()
		{
			List<MarketItem> items = new List<MarketItem>();
			foreach (VirtualCurrencyPack pack in StoreInfo.CurrencyPacks) {
				MarketItem item = ((PurchaseWithMarket)pack.PurchaseType).MarketItem;
				// The price text is built here from the fixed Price with a yen sign, so a Price of
				// 120 gives "¥120"; Soomla fills it from the market's localized price instead.
				item.MarketPriceAndCurrency = "\u00a5" + item.Price.ToString(CultureInfo.InvariantCulture);
				items.Add(item);
			}
			SoomlaUtils.LogDebug(TAG, "market items refreshed: " + items.Count);
			if (StoreEvents.OnMarketItemsRefreshFinished != null) StoreEvents.OnMarketItemsRefreshFinished(items);
		}
	}

	public static class StoreInventory
	{
		private const string TAG = "SOOMLA StoreInventory";

		// Error code passed to OnUnexpectedStoreError for an item id no pack has.
		private const int ERROR_ITEM_NOT_FOUND = 1;

		public static void BuyItem(string itemId)
		{
			VirtualCurrencyPack pack = StoreInfo.CurrencyPacks.Find(p => p.ItemId == itemId);
			if (pack == null) {
				SoomlaUtils.LogDebug(TAG, "no item " + itemId);
				if (StoreEvents.OnUnexpectedStoreError != null) StoreEvents.OnUnexpectedStoreError(ERROR_ITEM_NOT_FOUND);
				return;
			}
			string productId = ((PurchaseWithMarket)pack.PurchaseType).MarketItem.ProductId;
			string receipt = SoomlaStore.PurchaseAnswer != null ? SoomlaStore.PurchaseAnswer(productId) : null;
			if (receipt == null) {
				SoomlaUtils.LogDebug(TAG, "purchase of " + productId + " cancelled (unpaid)");
				if (StoreEvents.OnMarketPurchaseCancelled != null) StoreEvents.OnMarketPurchaseCancelled(pack);
				return;
			}
			SoomlaUtils.LogDebug(TAG, "purchase of " + productId + " paid");
			if (StoreEvents.OnMarketPurchase != null) {
				// The payload is always empty because this stub's BuyItem takes none, while
				// Soomla's BuyItem also has an overload whose payload comes back in this event.
				StoreEvents.OnMarketPurchase(pack, "", new Dictionary<string, string> { { "receipt", receipt } });
			}
		}
	}
}
