/*
 * Runs the shop's buy, trade and equip flow and works out the mining stats and score that the
 * equipped item, power-up kit ranks and one-time items give. A tap found by UpdateCellSelect sets
 * cellCategory and cellNo and moves sequence to SHOPMENU_PROCESS; BuyConfirm then either shows a
 * YES/NO dialog or goes straight to CellProcess, which changes storage, saves it, and puts
 * sequence back to a wait state. The stat getters (GetPower, GetBatteryMax, GetAlchemy) share one
 * pattern: a kit base from GetPUKEnchant plus the character's value, then the four enchant slots
 * of currentEquipment applied in order by CalcEnchant, then a clamp. UpdateEquipment must run
 * after the equipment field changes, because every getter reads currentEquipment and not storage.
 */
using UnityEngine;
using System.Collections;
using Soomla.Store;

public partial class GameManager : MonoBehaviour, IButtonConfig, IEventConfig
{
    /// <summary>
    /// Coroutine that handles the selected cell (cellCategory, cellNo) and does nothing for a
    /// locked cell. Category 0 asks for confirmation only when the equipment is not yet owned, so
    /// equipping or unequipping an owned item skips the dialog; category 1 always asks; any other
    /// category goes straight to CellProcess(false). The amount shown is tradeMag times
    /// enchant1.value, put into shop.name as format argument {0}: with tradeMag 3 and value 10 the
    /// text shows 30. The dialog's callbacks carry on the flow after this coroutine has ended.
    /// </summary>
    IEnumerator BuyConfirm()
    {
        Debug.Log("BuyConfirm() | cellNO." + cellNo);
        bool isUnlock = cellLists[cellCategory][cellNo].IsUnlock;
        if (isUnlock)
        {
            bool useDialog = false;
            Shop shop = cellLists[cellCategory][cellNo].shopdata;
            switch (cellCategory)
            {
                case 0:
                    Consts.EquipmentType etype = shop.etype;
                    if (!storage.LoadHasEquipment(etype))
                    {
                        useDialog = true;
                    }
                    break;
                case 1:
                    useDialog = true;
                    break;
            }
            if (useDialog)
            {
                ShopItem item = shop.item;
                int value = item.enchant1.value;
                int tradeValue = tradeMag * value;
                
                string title = Utility.LocalizeText("OPTION-DIALOG-CONFIRM-TITLE");
                string name = string.Format(shop.name, tradeValue);
                string text = string.Format(Utility.LocalizeText("SHOP-CONFIRM"), name);
                messageDialog.SetType(MessageDialog.MessageDialogType.YES_NO, MessageDialog.MessageDialogColor.NORMAL);
                messageDialog.SetText(text, title);
                messageDialog.OnYesClicked = BuyConfirmYesClicked;
                messageDialog.OnNoClicked = BuyConfirmNoClicked;
                manageSound.PlayPaused();
                messageDialog.Show(true);
            }
            else
            {
                StartCoroutine(CellProcess(false));
            }
        }
        yield return null;
    }

    void BuyConfirmYesClicked()
    {
        // Passing true makes CellProcess wait briefly first, so the dialog can close before the
        // result shows.
        StartCoroutine(CellProcess(true));
    }

    void BuyConfirmNoClicked()
    {
        // Puts sequence back to the wait state of the current tab so UpdateCellSelect takes taps
        // again; the SHOWTAPJOY state is left alone so it is not overwritten.
        manageSound.PlayCancel();
        if (sequence != Consts.GameSequence.SHOWTAPJOY)
        {
            sequence = (cellCategory == 2) ? Consts.GameSequence.PURCHASEWAIT : Consts.GameSequence.SHOPWAIT;
        }
    }

    /// <summary>
    /// Coroutine that carries out the chosen cell's action after BuyConfirm or its YES callback.
    /// Price data comes from enchant1 and gemcount1 of the shop item. Local flags decide the end: a
    /// purchase plays the register sound; a cell that was selected, or a failed orichalcum request,
    /// shows nothing more; anything else shows the shortage dialog, or the over-limit one when
    /// isOver is set. Storage is saved and the equipment cells refreshed on every path except the
    /// two yield breaks that open the orichalcum prompt.
    /// </summary>
    IEnumerator CellProcess(bool isDialog)
    {
        Debug.Log("CellProcess() | cellNO." + cellNo);
        if (isDialog)
            {
                // Only runs after the YES dialog; the delay lets the dialog's close show before
                // the result.
                yield return new WaitForSeconds( 0.3f );	// メッセージ確認用
            }
        bool isUnlock = cellLists[cellCategory][cellNo].IsUnlock;

        Shop shop = cellLists[cellCategory][cellNo].shopdata;
        ShopItem item = shop.item;
        Consts.RockType priceGem;
        int price;
        Consts.RockType tradeGem = Consts.RockType.EMPTY;
        int tradeValue = 0;
        int max = 0;

        lock (this)
        {
            bool isPurchased = false;
            bool isSelected = false;
            bool isOver = false;
            bool isNetworkError = false;

            GemCount gemcount = item.gemcount1;
            priceGem = gemcount.rtype;
            price = item.gemcount1.count;

            Enchant enchant = item.enchant1;
            int value = enchant.value;
            Enchant enchant2 = item.enchant1;
            Consts.ExtraType extra = enchant2.extra;

            // Balance of the price gem, read once before the switch; the category 0 and 1 branches
            // both compare the price against it.
            int heldGems = storage.LoadGem(priceGem);

            switch (cellCategory)
            {
				case 0:
			    {
                    Consts.EquipmentType etype = shop.etype;
                    // 購入済みで使用中の場合は解除、未購入の場合は購入
                    if (isUnlock)
                    {
                        // Not yet owned: buy it. Owned: the two else branches below toggle whether
                        // it is in use.
                        if (!storage.LoadHasEquipment(etype))
                        {
                            if (heldGems >= price)
                            {
                                // Non-orichalcum prices are paid out of local storage right away;
                                // orichalcum goes through net.UseOrichalcum, and the result is
                                // only applied in its callback.
                                if (priceGem != Consts.RockType.ORICHALCUM)
                                {
                                    isPurchased = true;
                                    // 使ったら減らす
                                    storage.SaveGem(priceGem, -price);

                                    // 装備を購入/装備をTGT装備に/購入カウント++
                                    storage.SaveHasEquipment(etype);
                                    storage.SaveUseEquipment(etype);
                                    storage.SaveTotalEquipBuy(storage.LoadTotalEquipBuy() + 1);
                                    // Runs after the purchase counter is raised, so character
                                    // unlocks see the new total.
                                    CheckCharacterUnlock(false);
                                }
                                else
                                {
                                    Debug.Assert(!string.IsNullOrEmpty(shop.server));
                                    Debug.Assert(Network.StringToItem(shop.server).HasValue);
                                    UnityEngine.Coroutine loading = ShowPopupLoading(1.0f);
                                    Network.VirtualCurrencyItem vc_item = Network.StringToItem(shop.server).Value;
                                    // The coroutine waits here until the request ends. The
                                    // callback sets isPurchased or isNetworkError, and both are
                                    // read after the yield. Its success branch does not call
                                    // SaveGem for the orichalcum price, unlike the local branch
                                    // above.
                                    yield return net.UseOrichalcum(new Network.VirtualCurrencyItem[] { vc_item },
                                        1, delegate(Network.UseOrichalcumResult result) {
                                            if (result == Network.UseOrichalcumResult.SUCCESS)
                                            {
                                                isPurchased = true;
                                                storage.SaveHasEquipment(etype);
                                                storage.SaveUseEquipment(etype);
                                                storage.SaveTotalEquipBuy(storage.LoadTotalEquipBuy() + 1);
                                                CheckCharacterUnlock(false);

                                                KPI.OrichalcumEquipment(shop.nameEn);
                                                KPI.UsedOrichalcum(KPI.UsedOrichalcumType.Equip, shop.nameEn, Network.CalcVirtualCurrency(new Network.VirtualCurrencyItem[] { vc_item }, 1));
                                            }
                                            else
                                            {
                                                isNetworkError = true;
                                            }
                                        });
                                    // Hides the loading popup whatever the result was, so a
                                    // failure does not leave it on screen.
                                    HidePopupLoading(loading);
                                }
                                
                                if (isPurchased)
                                {
                                    KPI.ShopEquipment(shop.nameEn);
                                }
                            }
                            else if (priceGem == Consts.RockType.ORICHALCUM)
                            {
                                // オリハルコン追加画面へ
                                ShowOrichalcumBuyPrompt();
                                // Leaves early through yield break, so MasterSave, the equipment
                                // refresh and the sequence reset at the end do not run; this line
                                // sets the wait state itself.
                                sequence = Consts.GameSequence.SHOPWAIT;

                                KPI.PurchasePromptEquipment(shop.nameEn);
                                yield break;
                            }
                        }
                        else if (!storage.LoadUseEquipment(etype))
                        {
                            // 購入済みで非装備の場合は装備
                            isSelected = true;
                            storage.SaveUseEquipment(etype);

                            manageSound.PlayEquipON();
                        }
                        else
                        {
                            // 購入済みで装備中の場合は解除
                            isSelected = true;
                            // EMPTY clears the in-use slot; Utility.IsEquipEmpty later makes the
                            // equipment label show "-".
                            storage.SaveUseEquipment(Consts.EquipmentType.EMPTY);

                            manageSound.PlayEquipOFF();
                        }
                    }
                    break;
                }

				case 1:
			    {
                    tradeGem = item.enchant1.trade;

                    Debug.Log(tradeMag);
                    // 1回に交換する個数
                    tradeValue = tradeMag * value;
                    // 手持ちの上限
                    max = ((tradeGem != Consts.RockType.ORICHALCUM) ? Define.NGEM_MAX : Define.PGEM_MAX) - tradeValue;
                    if (storage.LoadGem(tradeGem) <= max)
                    {
                        // 交換は1セット分のみ
                        int tradePrice = price * tradeMag;
                        // 持ちコインの判定
                        if (heldGems >= tradePrice)
                        {
                            if (priceGem != Consts.RockType.ORICHALCUM)
                            {
                                // 購入カウントを増やす/交換するジュエルを増やす/使ったジュエルを減らす
                                isPurchased = true;
                                // Takes gems away and gives gems in one step; the two counters
                                // below count trades and gems received separately.
                                storage.SaveGem(priceGem, -tradePrice);
                                storage.SaveGem(tradeGem, tradeValue);
                                storage.SaveTotalGemTrade(storage.LoadTotalGemTrade() + 1);
                                storage.SaveTotalGemTradeCount(storage.LoadTotalGemTradeCount() + tradeValue);
                                CheckCharacterUnlock(false);
                            }
                            else
                            {
                                // オリハルコンによる購入
                                Debug.Assert(!string.IsNullOrEmpty(shop.server));
                                Debug.Assert(Network.StringToItem(shop.server).HasValue);
                                UnityEngine.Coroutine loading = ShowPopupLoading(1.0f);
                                Network.VirtualCurrencyItem vc_item = Network.StringToItem(shop.server).Value;
                                // Unlike the equipment purchase, the count given here is
                                // tradePrice, so the request is sized to the full trade cost.
                                yield return net.UseOrichalcum(new Network.VirtualCurrencyItem[] { vc_item },
                                    tradePrice, delegate(Network.UseOrichalcumResult result) {
                                        if (result == Network.UseOrichalcumResult.SUCCESS)
                                        {
                                            isPurchased = true;
                                            storage.SaveGem(tradeGem, tradeValue);
                                            storage.SaveTotalGemTrade(storage.LoadTotalGemTrade() + 1);
                                            storage.SaveTotalGemTradeCount(storage.LoadTotalGemTradeCount() + tradeValue);
                                            CheckCharacterUnlock(false);

                                            KPI.OrichalcumTrade(tradeGem, tradePrice);
                                            KPI.UsedOrichalcum(tradeGem, Network.CalcVirtualCurrency(new Network.VirtualCurrencyItem[] { vc_item }, tradePrice));
                                        }
                                        else
                                        {
                                            isNetworkError = true;
                                        }
                                    });
                                HidePopupLoading(loading);
                            }
                            
                            if (isPurchased)
                            {
                                KPI.ShopTrade(priceGem, tradeGem, tradePrice);
                            }
                        }
                        else if (priceGem == Consts.RockType.ORICHALCUM)
                        {
                            // オリハルコン追加画面へ
                            ShowOrichalcumBuyPrompt();
                            // Same early exit as the equipment branch: no save or refresh follows.
                            sequence = Consts.GameSequence.SHOPWAIT;

                            KPI.PurchasePromptTrade(tradeGem, tradePrice);
                            yield break;
                        }
                    }
                    else
                    {
                        // 所有限度に達した場合
                        isOver = true;
                    }
                    break;
                }
            
				case 2:
			    {
                    // オリハルコン購入
                    if (extra == Consts.ExtraType.PLUS)
                    {
                        // Orichalcum packs are checked against the PGEM cap before the store is
                        // asked.
                        tradeGem = Consts.RockType.ORICHALCUM;
                        tradeValue = value;
                        max = ((tradeGem != Consts.RockType.ORICHALCUM) ? Define.NGEM_MAX : Define.PGEM_MAX) - tradeValue;
                        if (storage.LoadGem(tradeGem) <= max)
                        {
                            isSelected = true;

                            // Picks the store's currency pack by cellNo, so the category 2 cells
                            // must be in the same order as StoreInfo.CurrencyPacks.
                            yield return BuyInAppPurchase(StoreInfo.CurrencyPacks[cellNo].ItemId);
                        }
                        else
                        {
                            // 所有限度に達した場合
                            isOver = true;
                        }
                    }
                    // Tapjoyによる提供
                    else if (manageTapjoy.IsConnected())
                    {
                        // Marked as selected so the shortage dialog below is not shown for the
                        // offer screen.
                        isSelected = true;

                        manageSound.StopBGM();
                        sequence = Consts.GameSequence.GAMESTOP;
                        ShowBanner(false);

                        showLoading = true;
                        yield return StartCoroutine(ShowPopup(Consts.PopupCategory.LOADING, true));
                        // Set after the loading popup has been shown; the checks on SHOWTAPJOY,
                        // here at the end and in BuyConfirmNoClicked, leave this state as it is.
                        sequence = Consts.GameSequence.SHOWTAPJOY;

                        if (extra == Consts.ExtraType.TJ_OFW)
                        {
                            manageTapjoy.ShowOffers();
                        }
                        else if (extra == Consts.ExtraType.TJ_MOV)
                        {
                            manageTapjoy.ShowDirects();
                        }
                    }
                    break;
                }
            }
            // isPurchased wins over isSelected; the dialog appears only when the action neither
            // happened nor failed on the network, and isOver picks between the over-limit and
            // shortage texts.
            if (isPurchased)
            {
                manageSound.PlayRegi(0.0f);
            }
            else if (!isSelected && !isNetworkError)
            {
                // 所持ジュエルが足りない
                ShowCloseDialog(Utility.LocalizeText(!isOver ? "SHOP-SHORTAGE" : "SHOP-OVER"), 0);
            }

            // Saves every change made above in one go, then reloads the in-use equipment so
            // currentEquipment and the shop cells match storage.
            storage.MasterSave();

            equipment = storage.LoadUseEquipment();
            UpdateEquipment();
            EquipmentCellCheck();
        }
        
        // Puts sequence back to the tab's wait state so new taps are taken; SHOWTAPJOY is left as
        // it is.
        if (sequence != Consts.GameSequence.SHOWTAPJOY)
        {
            sequence = (cellCategory == 2) ? Consts.GameSequence.PURCHASEWAIT : Consts.GameSequence.SHOPWAIT;
        }
        yield return new WaitForSeconds(0.1f);
    }

    /* セルが選択されていたら処理を決める*/
    void UpdateCellSelect()
    {
        // Looks for a selected cell only while the shop or purchase tab is waiting. The first
        // match moves sequence to SHOPMENU_PROCESS, so later selected cells in the same scan fail
        // the state check and the first one in scan order wins.
        if (cellLists == null) 
		{
			return;
		}

        for (int i = 0; i < 3; i++)
        {
            for (int k = 0; k < cellLists[i].Length; k++)
            {
                if (cellLists[i][k].isSelected)
                {
                    if (sequence == Consts.GameSequence.SHOPWAIT || sequence == Consts.GameSequence.PURCHASEWAIT)
                    {
                        Debug.Log("cellLists[" + i + ", " + k + "]");
                        sequence = Consts.GameSequence.SHOPMENU_PROCESS;
                        cellCategory = i;
                        cellNo = k;
                    }
                }
            }
        }
    }


    /* 掘鉱ロボットアップグレード */
    void UpdatePUKButtons()
    {
        // Sets each power-up button's type from the stored kit ranks. Row i has buttons k = 0..4
        // with base type 96 + k + 5*i, plus 15 when the rank is below k and plus 30 when it is
        // above k. With i = 1, k = 2 and rank 1 the type is 96 + 2 + 5 + 15 = 118. The button
        // whose k equals the rank takes the blink object as its child. SetActive runs for every k,
        // so the k = 4 pass decides it: the blink is hidden only when the rank is above 4.
        statusLVs[0] = storage.LoadPowerUpKitRank(Consts.PowerUpType.POWER);
        statusLVs[1] = storage.LoadPowerUpKitRank(Consts.PowerUpType.BATTERY);
        statusLVs[2] = storage.LoadPowerUpKitRank(Consts.PowerUpType.ALCHEMY);

        bool showsBlink;
        int type;
        for (int i = 0; i < 3; i++)
        {
            for (int k = 0; k < 5; k++)
            {
                showsBlink = true;
                type = 96 + k + i * 5;
                if (statusLVs[i] != k)
                {
                    if (statusLVs[i] < k)
                    {
                        type += 15;
                    }
                    else
                    {
                        type += 30;
                        if (k >= 4)
                        {
                            showsBlink = false;
                        }
                    }
                    
                }
                else
                {
                    pukBlinks[i].transform.parent = ButtonObject((int)Consts.ButtonCategory.SHOP_STATUS_POWER + i, k).transform;
                    pukBlinks[i].transform.localPosition = Vector3.zero;
                }
                ButtonObject((int)Consts.ButtonCategory.SHOP_STATUS_POWER + i, k).type = (Consts.ButtonType)type;
                pukBlinks[i].SetActive(showsBlink);
            }
        }
    }

    /* 装備の持っているかだけ確認*/
    void EquipmentCellCheck()
    {
        // j stays 0, so only the category 0 (equipment) cells are refreshed with their owned and
        // in-use flags.
        for (int j = 0, l = 0; l < cellLists[j].Length; l++)
        {
            Consts.EquipmentType etype = cellLists[j][l].shopdata.etype;
            cellLists[j][l].hasEquipment = storage.LoadHasEquipment(etype);
            cellLists[j][l].useEquipment = storage.LoadUseEquipment(etype);
        }
    }

    /* エンチャント計算 */
    void CalcEnchant(ref int stat, Enchant enchant, Consts.EnchantType type)
    {
        // Applies one enchant to stat only when its type matches. PLUS, MINUS and MULTIPLY change
        // the running value, FIX replaces it, and any other extra leaves it as it is. Starting
        // from 10: PLUS 3 gives 13, MULTIPLY 2 gives 20, FIX 5 gives 5. Callers run the four slots
        // in order, so MULTIPLY 2 followed by PLUS 3 gives 23, while the reverse order gives 26.
        if (enchant.etype != type)
        {
            return;
        }

        int value = enchant.value;
        switch (enchant.extra)
        {
            case Consts.ExtraType.PLUS:
                stat += value;
                break;
            case Consts.ExtraType.MINUS:
                stat -= value;
                break;
            case Consts.ExtraType.MULTIPLY:
                stat *= value;
                break;
            case Consts.ExtraType.FIX:
                stat = value;
                break;
        }
    }

    /* 効果が有ったかの確認 */
    bool CheckEnchant(Consts.EnchantType etype, Consts.ExtraType extra)
    {
        // Always false while the tutorial is shown and not finished, so equipment effects stay off
        // during it.
        if (showsTutorial && !tutorial.finished)
        {
            return false;
        }

        // The slots are checked in order, and the first slot whose etype matches decides. If that
        // slot's extra differs, the result is false and the later slots are not checked.
        ShopItem item = currentEquipment.item;
        if (item.enchant1.etype == etype)
        {
            if (item.enchant1.extra == extra)
            {
                return true;
            }
        }
        else
        {
            if (item.enchant2.etype == etype)
            {
                if (item.enchant2.extra == extra)
                {
                    return true;
                }
            }
            else
            {
                if (item.enchant3.etype == etype)
                {
                    if (item.enchant3.extra == extra)
                    {
                        return true;
                    }
                }
                else
                {
                    if (item.enchant4.etype == etype)
                    {
                        if (item.enchant4.extra == extra)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /* 4番目のEnchantの特殊処理 */
    int GetToughEnchant()
    {
        // Same search order as CheckEnchant, for the DEATH/TOUGH pair: it returns the value of the
        // first slot whose etype is DEATH if its extra is TOUGH, and 0 otherwise.
        ShopItem item = currentEquipment.item;
        Consts.EnchantType etype = Consts.EnchantType.DEATH;
        Consts.ExtraType extra = Consts.ExtraType.TOUGH;
        if (item.enchant1.etype == etype)
        {
            if (item.enchant1.extra == extra)
            {
                return item.enchant1.value;
            }
        }
        else
        {
            if (item.enchant2.etype == etype)
            {
                if (item.enchant2.extra == extra)
                {
                    return item.enchant2.value;
                }
            }
            else
            {
                if (item.enchant3.etype == etype)
                {
                    if (item.enchant3.extra == extra)
                    {
                        return item.enchant3.value;
                    }
                }
                else
                {
                    if (item.enchant4.etype == etype)
                    {
                        if (item.enchant4.extra == extra)
                        {
                            return item.enchant4.value;
                        }
                    }
                }
            }
        }
        return 0;
    }

    /* ワンタイムアイテム「わらじ」による壊れにくさ */
    int GetToughOnetimeItem()
    {
        // Adds 1 to toughness while the HUKUTSU one-time item is selected.
        return (!onetimeItems[OnetimeItem.HUKUTSU].IsSelected()) ? 0 : 1;
    }

    void SetResizeScrollView()
    {
    }

    /* ステータス表示の切替 */
    IEnumerator ShowStatus(int mode, int type)
    {
        /* 開いた/閉じた */
        if (type == 1)
        {
            // type 1 flips the panel open or closed with its arrow animation; any other type keeps
            // the current state and only saves it and sets sequence.
            if (showsStatusMode)
            {
                showsStatusMode = false;
                StartCoroutine(manageAnim.showstatus.OUT());
                StartCoroutine(manageAnim.statusarrow.ROTATEOUT());
                manageSound.PlayPaused();
            }
            else
            {
                showsStatusMode = true;
                StartCoroutine(manageAnim.showstatus.IN());
                StartCoroutine(manageAnim.statusarrow.ROTATEIN());
                manageSound.PlayReturned();
            }
        }

        storage.SaveShowStatus(showsStatusMode);
        // The sequence change and the statusType reset wait for the animation; modes other than 0
        // and 1 leave sequence unchanged.
        yield return new WaitForSeconds(0.3f);

        switch (mode)
        {
            case 0:
                sequence = Consts.GameSequence.TITLE;
                break;
            case 1:
                sequence = Consts.GameSequence.SHOPWAIT;
                break;
        }
        statusType = -1;
    }

    /* パワー取得 */
    int GetPower(bool isBreak)
    {
        // During the tutorial a break always uses power 1. A break with a special rock, or any
        // call in bonus time, returns 999 early and skips the clamp to 1..99 below. Otherwise: kit
        // value plus character power, then the four enchant slots. With kit 5, character 3 and
        // PLUS 2 the power is 10.
        int power = 0;
        if (isBreak && showsTutorial)
        {
            power = 1;
        }
        else
        {
            if ((isBreak && usesSpecialRock) || usesBonusTime)
            {
                power = 999;
                return power;
            }

            power = GetPUKEnchant(Consts.PowerUpType.POWER);
            power += automata.character.power;

            ShopItem item = currentEquipment.item;
            CalcEnchant(ref power, item.enchant1, Consts.EnchantType.POWER);
            CalcEnchant(ref power, item.enchant2, Consts.EnchantType.POWER);
            CalcEnchant(ref power, item.enchant3, Consts.EnchantType.POWER);
            CalcEnchant(ref power, item.enchant4, Consts.EnchantType.POWER);
        }
        if (power < 1)
        {
            power = 1;
        }
        if (power > 99)
        {
            power = 99;
        }
        return power;
    }

    /* バッテリー最大値の取得 */
    float GetBatteryMax()
    {
        // Built the same way as GetPower, from the BATTERY kit, the character's battery and the
        // enchants, then clamped to 10..999 and returned as a float.
        int battery = GetPUKEnchant(Consts.PowerUpType.BATTERY);
        battery += automata.character.battery;
        ShopItem item = currentEquipment.item;
        CalcEnchant(ref battery, item.enchant1, Consts.EnchantType.BATTERY);
        CalcEnchant(ref battery, item.enchant2, Consts.EnchantType.BATTERY);
        CalcEnchant(ref battery, item.enchant3, Consts.EnchantType.BATTERY);
        CalcEnchant(ref battery, item.enchant4, Consts.EnchantType.BATTERY);

        if (battery < 10)
        {
            battery = 10;
        }
        if (battery > 999)
        {
            battery = 999;
        }
        return battery;
    }

    /* アルケミー取得 */
    int GetAlchemy(bool isBreak, bool isGem, bool isOrichalcum, bool useTreasureBonus, int hardlv)
    {
        // Breaking an orichalcum rock always yields 1, times TREASURE_BONUS when that bonus is
        // used, with no stats or clamp.
        int alchemy = 0;
        if (isBreak)
        {
            if (isOrichalcum)
            {
                alchemy = 1;
                if (useTreasureBonus)
                {
                    alchemy *= Define.TREASURE_BONUS;
                }
                return alchemy;
            }
        }

        bool useEnchant = false;
        // A tutorial break skips kit, character, enchants and hardness level, so it stays 1.
        if (isBreak && showsTutorial)
        {
            alchemy = 1;
        }
        else
        {
            useEnchant = true;
            alchemy = GetPUKEnchant(Consts.PowerUpType.ALCHEMY);
            alchemy += automata.character.alchemy;
        }

        
        if (useEnchant)
        {
            ShopItem item = currentEquipment.item;
            CalcEnchant(ref alchemy, item.enchant1, Consts.EnchantType.ALCHEMY);
            CalcEnchant(ref alchemy, item.enchant2, Consts.EnchantType.ALCHEMY);
            CalcEnchant(ref alchemy, item.enchant3, Consts.EnchantType.ALCHEMY);
            CalcEnchant(ref alchemy, item.enchant4, Consts.EnchantType.ALCHEMY);
        }

        if (!isBreak || !showsTutorial)
        {
            if (hardlv >= 0)
            {
                // hardlv indexes HARDLV_ALCHEMY; a negative value adds nothing.
                alchemy += Define.HARDLV_ALCHEMY[hardlv];
            }
        }

        if (alchemy < 1)
        {
            alchemy = 1;
        }
        if (alchemy > 99)
        {
            alchemy = 99;
        }
        // Both bonuses are applied after the 1..99 clamp, so the result can pass 99. SNOWMAN only
        // counts for non-orichalcum gems.
        if (useTreasureBonus)
        {
            alchemy *= Define.TREASURE_BONUS;
        }

        if (isGem && !isOrichalcum && onetimeItems[OnetimeItem.SNOWMAN].IsSelected())
        {
            alchemy *= Define.SNOWMAN_BONUS;
        }
        return alchemy;
    }

    /* 装備のカウント */
    void UpdateEquipment()
    {
        // Starts from new Shop(0) so currentEquipment is never null when nothing matches. The loop
        // does not break, so when several shops share the etype the last one wins.
        currentEquipment = new Shop(0);
        foreach (Shop item in shops)
        {
            if (item.etype == equipment)
            {
                currentEquipment = item;
            }
        }

        string text = (!Utility.IsEquipEmpty(equipment)) ? currentEquipment.name : "-";
        titleLabelEquip.text = text;
        SetLabel(Consts.LabelCategory.STATUS_EQUIPMENT, text);
    }

    /* 装備中か？ */
    bool IsEquipment(int id)
    {
        // Matches by shop id against the item found by UpdateEquipment, not against storage.
        return currentEquipment.id == id;
    }

    /* SPECIAL(バースト)取得 */
    int GetBurst()
    {
        return 0;
    }

    /* 生態率取得 */
    float GetEcological()
    {
        return 0.0f;
    }

    /* 容量取得 */
    float GetCapacity()
    {
        return 0.0f;
    }

    /* 発電速度取得 */
    float GetGeneration()
    {
        return 0.0f;
    }

    /* 使用時にチャージする値 */
    float GetCharge(Consts.RockType type)
    {
        // Sets how much a rock type recharges. Types outside the switch keep automata.charge.
        // FILTERING keeps the default for every special type, except that SPECIAL still gives 30
        // when TENKEI is also selected. MIRACLE fills up to battery.max.
        bool useFilter = onetimeItems[OnetimeItem.FILTERING].IsSelected();
        bool useTenkei = onetimeItems[OnetimeItem.TENKEI].IsSelected();
        float charge = automata.charge;
        switch (type)
        {
            case Consts.RockType.SPECIAL:
                if (!useFilter || useTenkei)
                {
                    charge = 30f;
                }
                break;
            case Consts.RockType.FASTCHARGER:
                if (!useFilter)
                {
                    charge = 50f;
                }
                break;
            case Consts.RockType.MEGABATTERY:
                if (!useFilter)
                {
                    charge = 100f;
                }
                break;
            case Consts.RockType.MIRACLE:
                if (!useFilter)
                {
                    charge = battery.max;
                }
                break;
        }
        return charge;
    }

    /// <summary>
    /// Kit stat for one power-up type: a base from PUK_BASE, plus enchant1.value of the shop entry
    /// for the current rank. Each type has five kit entries in shops starting at 5 * (int)type. If
    /// the cast gives 1 and the rank is 3, the bonus comes from shops[5 + 2] = shops[7]; rank 0
    /// adds nothing.
    /// </summary>
    int GetPUKEnchant(Consts.PowerUpType type)
    {
        int index = (int)type;
        int firstKit = 5 * index;
        int rankIndex = statusLVs[index] - 1;
        int value = Define.PUK_BASE[index];
        if (rankIndex >= 0)
        {
            value += shops[firstKit + rankIndex].item.enchant1.value;
        }
        return value;
    }

    /* LV状況の更新 */
    void UpdateLV()
    {
        // Depth levels only rise while the battery is usable. A normal call goes up at most one
        // level, when depthMeter reaches the threshold for the current level in the USE_COUNTER
        // table.
        if (!canUseBattery)
        {
            return;
        }
        int num = Define.DEPTH_CHECKCOUNTER[Define.USE_COUNTER].Length;
        if (Define.DEBUG_FULLDEPTHLV && depthLV < num)
        {
            depthLV = num;
        }
        if (depthLV < num && depthMeter >= Define.DEPTH_CHECKCOUNTER[Define.USE_COUNTER][depthLV])
        {
            depthLV++;
        }
    }

    /* ゲージのカウンターを追加 */
    void AddDepthMeter(bool isSideMove, bool isDrop)
    {
        // A drop adds nothing, a side move 5 and any other move 10, up to METER_MAX_E. The meter
        // holds tenths, so a downward move is one whole step.
        depthMeter += (!isDrop) ? ((!isSideMove) ? 10 : 5) : 0;
        if (depthMeter > Define.METER_MAX_E)
        {
            depthMeter = Define.METER_MAX_E;
        }
    }

    /* ゲージの整数を取得 */
    int GetDepthINT()
    {
        // Whole part of the meter: 57 gives 5; GetDepthDEC gives the 7.
        return Mathf.FloorToInt(depthMeter / 10);
    }

    /* ゲージの小数点を取得 */
    int GetDepthDEC()
    {
        return depthMeter % 10;
    }

    /// <summary>
    /// Score for one broken rock. The base is 0, or 10 in special-rock or bonus time, and the
    /// listed types override it. It is multiplied by alchemy and by BURST_BONUS while a special
    /// rock is used.
    /// </summary>
    void AddScore(Consts.RockType type, int alchemy)
    {
        if (Define.DEBUG_SCORE_MAX)
        {
            scoreCounter = Define.SCORE_MAX;
            return;
        }
        int num = ((!usesSpecialRock) && (!usesBonusTime)) ? 0 : 10;
        switch (type)
        {
            case Consts.RockType.ORE:
                num = 10;
                break;
            case Consts.RockType.FASTCHARGER:
            case Consts.RockType.MEGABATTERY:
                num = 5;
                break;
            case Consts.RockType.RUBY:
            case Consts.RockType.EMERALD:
            case Consts.RockType.SAPPHIRE:
                num = 100;
                break;
            case Consts.RockType.ORICHALCUM:
                num = 10000;
                break;
        }
        num *= alchemy;
        num *= ((!usesSpecialRock) ? 1 : Define.BURST_BONUS);
        if (onetimeItems[OnetimeItem.YARIKURI].IsSelected() && num > 0)
        {
            // Adds 10% using integer division, and at least 1: num 100 gives 1100 / 10 = 110,
            // while num 5 gives 55 / 10 = 5, which equals num and so becomes 6.
            int raised = (num * 10 + num) / 10;
            num = ((raised != num) ? raised : (raised + 1));
        }
        if (num > 0)
        {
            DrawUpMessageScore(num, usesSpecialRock || usesBonusTime);
        }
        // The total is clamped to SCORE_MAX, but gaugeScoreRate gets the full num.
        scoreCounter += num;
        if (scoreCounter > Define.SCORE_MAX)
        {
            scoreCounter = Define.SCORE_MAX;
        }
        gaugeScoreRate.Add(num);
    }

    /* 破壊数を取得 */
    void AddBreak(int i)
    {
        // Adds i and clamps to BREAK_MAX; i is not checked for sign.
        breakCounter += i;
        if (breakCounter > Define.BREAK_MAX)
        {
            breakCounter = Define.BREAK_MAX;
        }
    }

    /* 最終的なスコアを取得 */
    long GetFinalScore()
    {
        // The debug flag replaces the real total with SCORE_MAX.
        long num = scoreCounter;
        if (Define.DEBUG_MAXSCORE)
        {
            num = Define.SCORE_MAX;
        }
        return num;
    }

    /* 全体のスコアを取得 */
    int GetTotalScore()
    {
        return 0;
    }

    /* ジュエルカウンター */
    void ScoreCount(Consts.RockType type, int alchemy)
    {
        // Counts alchemy per gem colour; rock types other than the four gems are not counted.
        switch (type)
        {
            case Consts.RockType.RUBY:
                countRUBY += alchemy;
                break;
            case Consts.RockType.EMERALD:
                countEMERALD += alchemy;
                break;
            case Consts.RockType.SAPPHIRE:
                countSAPPHIRE += alchemy;
                break;
            case Consts.RockType.ORICHALCUM:
                countORICHALCUM += alchemy;
                break;
        }
    }

    /// <summary>
    /// Spawns a floating number in the gameViews entry given by category; mode 1 makes it move down
    /// and any other mode up.
    /// </summary>
    void DrawUpMessage(int mode, int category, int num, bool isBonus, Consts.NumColor color)
    {
        bool isDown = mode == 1;
        GameObject messageObject = UpMessage.Instantiate(gameViews[category], 310, true);
        UpMessage upMessage = messageObject.GetComponentInChildren<UpMessage>();
        upMessage.SetNum(num, isDown, isBonus, color);
    }

    void DrawUpMessageCharge(int num)
    {
        DrawUpMessage(1, 38, num, false, Consts.NumColor.LIME);
    }

    void DrawUpMessageJewel(int num, bool isBonus)
    {
        DrawUpMessage(0, 19, num, isBonus, Consts.NumColor.WHITE);
    }

    void DrawUpMessageScore(int num, bool isBonus)
    {
        DrawUpMessage(0, 44, num, isBonus, Consts.NumColor.WHITE);
    }

    /// <summary>
    /// Rock types other than the four gems return early and draw nothing. Orichalcum keeps the
    /// default white colour.
    /// </summary>
    void DrawUpMessageGem(int num, Consts.RockType gem)
    {
        int category = 101;
        Consts.NumColor color = Consts.NumColor.WHITE;
        switch (gem)
        {
            case Consts.RockType.RUBY:
                category = 101;
                color = Consts.NumColor.RED;
                break;
            case Consts.RockType.EMERALD:
                category = 102;
                color = Consts.NumColor.GREEN;
                break;
            case Consts.RockType.SAPPHIRE:
                category = 103;
                color = Consts.NumColor.BLUE;
                break;
            case Consts.RockType.ORICHALCUM:
                category = 104;
                break;
            default:
                return;
        }
        DrawUpMessage(0, category, num, false, color);
    }

    /* ゲージが押された時の処理 */
    IEnumerator AddSpecialMeter(bool toFull)
    {
        // 満タンにする場合と、1ゲージ増やす場合とで処理を切り分けます
        if (toFull)
        {
            // toFull fills the meter at once; otherwise one unit is added. The visible meter only
            // catches up in UpdateMeter after the flying effect.
            burst.ToFullMeter();
        }
        else
        {
            burst.AddMeter();
        }
        
        // ゲージが飛ぶアニメーションの作成
        Vector3 start = automata.gameObject.transform.localPosition;
        Transform target1 = burst.gameObject.transform;
        Transform target2 = target1.parent.gameObject.transform;
        Transform target3 = target2.parent.gameObject.transform;
        Transform target4 = target3.parent.gameObject.transform;
        Transform target5 = target4.parent.gameObject.transform;
        Vector3 target = Vector3.zero;
        // Adds up the local positions of the meter and its four parents to get its position in
        // INFO_BOTTOM space for the effect. Only x and y are summed, and parent scale and rotation
        // are not taken into account.
        target.x = target1.localPosition.x + target2.localPosition.x + target3.localPosition.x + target4.localPosition.x + target5.localPosition.x;
        target.y = target1.localPosition.y + target2.localPosition.y + target3.localPosition.y + target4.localPosition.y + target5.localPosition.y;
        GameObject burstObject = BurstCharge.Instantiate(ViewObject(Consts.ViewCategory.INFO_BOTTOM), start, target, 120);
        BurstCharge burstcharge = burstObject.GetComponentInChildren<BurstCharge>();
        yield return StartCoroutine(burstcharge.Move());

        // バーストゲージを進める
        if (!usesSpecialRock)
        {
            burst.UpdateMeter();
            // IsTrigger makes sure the BURSTMAX alert plays once per full meter, even if the meter
            // is fed again.
            if (burst.IsFullMeter && !burst.IsTrigger)
            {
                burst.IsTrigger = true;
                StartCoroutine(MoveAlert(Consts.ViewCategory.BURSTMAX));
            }
        }
        yield return new WaitForSeconds(0.0f);
    }

    /* リチャージ条件を満たしているか確認 */
    IEnumerator ShowRecharge()
    {
        // Shows the continue popup before RECHARGEIN. The trial text is used for the first game
        // over or a trial continue.
        bool isFirstGameOver = storage.IsFirstGameOver();
        bool isTrialContinue = storage.IsTrialContinue();
        string explain1 = (!isFirstGameOver && !isTrialContinue) ? Utility.LocalizeText("CONTINUE-ORICHALCUM") : Utility.LocalizeText("CONTINUE-ORICHALCUM-TRIAL");
        string explain2 = string.Format(Utility.LocalizeText("CONTINUE-COUNT"), rechargeCheck);
        PopupObject(Consts.PopupCategory.RECHARGE).SetExplain(explain1);
        PopupObject(Consts.PopupCategory.RECHARGE).SetExplain2(explain2);
        // The cost is shown negated, as an amount to be taken away.
        ButtonObject(Consts.ButtonCategory.CONTINUE, 0).SetLabelNum(rechargeCount * -1);
        if (isFirstGameOver)
        {
            // Called only while IsFirstGameOver holds, so the first-game-over state is stored as
            // 2.
            storage.SaveFirstGameOver(2);
        }
        Consts.ButtonCategory category = Consts.ButtonCategory.RESULT;
        ButtonObject(category, 0).type = Consts.ButtonType.GAME_TITLE;
        ButtonObject(category, 1).type = Consts.ButtonType.GAME_RETRY;
        ButtonObject(category, 2).badge = false;
        sequence = Consts.GameSequence.RECHARGEIN;
        yield return new WaitForSeconds(0.1f);
    }
}
