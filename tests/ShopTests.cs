/*
 * Shop tests. The first checks the purchase popup's pack cells against Soomla's StoreInfo list and
 * a buy that stays unpaid even with a receipt. The second checks buying, equipping and unequipping
 * equipment, and a gem trade.
 */
using Soomla.Store;
using UnityEngine;
using Xunit;
using Consts;

public class ShopTests
{
	[Fact]
	public void ThePurchasePopupListsThePacksAndABuyEndsUnpaid()
	{
		using (Play p = new Play(Play.VETERAN)) {
			p.Press(ButtonCategory.PURCHASE, 0);
			Assert.True(p.Until(GameSequence.PURCHASEWAIT));
			Cell[] packs = p.Get<Cell[][]>("cellLists")[2];
			// There is one cell per currency pack, and pack 1's price label must match its market
			// price text.
			Assert.Equal(StoreInfo.CurrencyPacks.Count, packs.Length);
			Assert.Equal(string.Format(Utility.LocalizeText("CELL-PURCHASE"), 30, 3, 0), packs[1].purchaseLabel.text);
			Assert.Equal(((PurchaseWithMarket)StoreInfo.CurrencyPacks[1].PurchaseType).MarketItem.MarketPriceAndCurrency, packs[1].priceLabel.text);
			p.TouchButton(packs[1]);
			p.host.Wait(1f);
			Assert.Equal(Utility.LocalizeText("PURCHASE-UNPAID"), p.Dialog);
			Assert.Equal(GameSequence.PURCHASEWAIT, p.Sequence);
			// even a market receipt, which only a test can make, is refused by the server
			SoomlaStore.PurchaseAnswer = id => "receipt-" + id;
			// PurchaseAnswer is static, so it is reset in finally to keep a failing step from
			// leaving the receipt answer set for other tests.
			try {
				p.host.Click("MessageDialog.tapOK");
				p.TouchButton(packs[0]);
				p.host.Wait(1f);
			} finally {
				SoomlaStore.PurchaseAnswer = null;
			}
			Assert.Equal(Utility.LocalizeText("PURCHASE-UNPAID"), p.Dialog);
			Assert.Equal(0, PlayerPrefs.GetInt("GEM_ORICHALCUM"));
			// The receipt is kept under RECEIPT even though GEM_ORICHALCUM stays 0.
			Assert.Equal("receipt-orichalcum.pack1", PlayerPrefs.GetString("RECEIPT"));
		}
	}

	[Fact]
	public void EquipmentIsBoughtEquippedAndTakenOffUnlessLockedAndGemsAreTraded()
	{
		using (Play p = new Play(Play.Veteran("GEM_RUBY", 100, "GEM_EMERALD", 10))) {
			p.Press(ButtonCategory.TITLE, 1);
			p.Until(GameSequence.SHOPWAIT);
			p.Press(ButtonCategory.SHOP_TAB, 1);
			// the death guard is still locked: a tap on it does nothing
			p.TouchButton(p.Get<Cell[][]>("cellLists")[0][3]);
			Assert.Equal(GameSequence.SHOPWAIT, p.Sequence);
			Cell helmet = p.Get<Cell[][]>("cellLists")[0][0];
			p.TouchButton(helmet);
			p.host.Click("MessageDialog.tapYes");
			p.host.Wait(1f);
			// The helmet takes rubies from 100 to 50, and a second tap on it takes it off again.
			Assert.Equal(50, PlayerPrefs.GetInt("GEM_RUBY"));
			Assert.Equal(EquipmentType.HELMET, p.Get<EquipmentType>("equipment"));
			Assert.Equal("Lucky Helmet", p.host.game.titleLabelEquip.text);
			p.TouchButton(helmet);
			p.host.Wait(1f);
			Assert.Equal(EquipmentType.EMPTY, p.Get<EquipmentType>("equipment"));
			p.Press(ButtonCategory.SHOP_TAB, 2);
			p.Press(ButtonCategory.SHOP, 2);
			Assert.Equal(10, p.Get<int>("tradeMag"));
			p.TouchButton(p.Get<Cell[][]>("cellLists")[1][0]);
			p.host.Click("MessageDialog.tapYes");
			p.host.Wait(1f);
			// With tradeMag at 10, the trade takes rubies from 50 to 20 and emeralds from 10 to
			// 20.
			Assert.Equal(20, PlayerPrefs.GetInt("GEM_EMERALD"));
			Assert.Equal(20, PlayerPrefs.GetInt("GEM_RUBY"));
		}
	}
}
