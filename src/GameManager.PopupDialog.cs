/*
 * Opens and closes the game's popups and message dialogs, and shifts and refills the rock grid
 * after a mine action, all inside the GameManager partial class. Popups go through the ShowPopup
 * coroutine, which plays a sound, fades a background shadow, starts the popup animation, waits
 * fixed times and then writes the next value of the shared `sequence` field, sometimes restoring
 * it from `oldsequence`. The purchase path first refreshes prices and store info and fills the
 * purchase cells before it opens its popup. Yes/No and OK prompts share one messageDialog, and
 * each show assigns its own callbacks; one-time item toggles keep a running total in onetimePrice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;

public partial class GameManager : MonoBehaviour, IButtonConfig, IEventConfig {

	//------------------------------------------------Popup
	//----PURCHASE
	private IEnumerator PurchaseIn()
	{
		// The button is put in its off type while loading runs; the error exit below and
		// PurchaseOut put the PURCHASE type back.
		ButtonObject(Consts.ButtonCategory.PURCHASE).type = Consts.ButtonType.PURCHASE_OFF;
		yield return null;
		Coroutine loading = ShowPopupLoading();

		bool si_result = true;
		// Polls refreshedPrice every 0.1 s, and the 10 s limit is measured with
		// realtimeSinceStartup. If the flag is still false after that, the alert is shown and the
		// store info request is skipped.
		if(!refreshedPrice) {
			// wait result
			RefreshPurchasePrice();
			float start_time = Time.realtimeSinceStartup;
			while(!refreshedPrice && (Time.realtimeSinceStartup - start_time) < 10.0f) {
				yield return new WaitForSeconds(0.1f);
			}
		}
		if(! refreshedPrice) {
			yield return net.ShowAlertDialog(Utility.LocalizeText("DIALOG-STOREINFO-ERROR"), null);
			si_result = false;
		}

		if(si_result) {
			// The callback sets si_result, and the check below reads it after this yield returns.
			yield return net.StoreInfo((result, info) => {
				if (result == Network.StoreInfoResult.SUCCESS) {
					storeInfoOrichalcum = info;
					si_result = true;
				} else {
					si_result = false;
				}
			});
		}

		if(! si_result) {
			// error
			sequence = oldsequence;
			oldsequence = Consts.GameSequence.EMPTY;
			HidePopupLoading(loading);
			ButtonObject(Consts.ButtonCategory.PURCHASE).type = Consts.ButtonType.PURCHASE;
			yield break;
		}

		// Cell i is paired with StoreInfo.CurrencyPacks[i] by index, so there must be at least as
		// many packs as purchase cells, and each pack's market product id is used as the key into
		// the server's PackDetails.
		Cell[] purchases = cellLists[2];
		for (int i = 0; i < purchases.Length; i++) {
			VirtualCurrencyPack pack = StoreInfo.CurrencyPacks[i];
			string product_id = ((PurchaseWithMarket)pack.PurchaseType).MarketItem.ProductId;
			PackageListResponse.PackDetail detail = storeInfoOrichalcum.PackDetails[product_id];
			Debug.Assert(detail.onerous > 0);
			purchases[i].SetPurchaseText(detail.onerous, detail.free, detail.campaign);
		}
		HidePopupLoading(loading);

		// The banner stays hidden while the purchase popup is open. PurchaseOut shows it again
		// only when the saved sequence is TITLE or SHOPWAIT.
		ShowBanner(false);
		StartCoroutine(ShowPopup(Consts.PopupCategory.PURCHASE, true));
	}

	private IEnumerator PurchaseOut()
	{
		yield return null;

		if( oldsequence == Consts.GameSequence.TITLE ||
		    oldsequence == Consts.GameSequence.SHOPWAIT)
			ShowBanner(true);
		// Waits for the whole close coroutine before the button type is restored.
		yield return StartCoroutine(ShowPopup(Consts.PopupCategory.PURCHASE, false));
		ButtonObject(Consts.ButtonCategory.PURCHASE).type = Consts.ButtonType.PURCHASE;
	}

	//-
	private IEnumerator ShowPopup(Consts.PopupCategory category, bool isInside)
	{
		Debug.Log("ShowPopup "+category.ToString() + " | " + isInside.ToString());

		//ビュー
		Consts.ViewCategory viewCategory = Consts.ViewCategory.HOWTO;//クローズ時に必要
		// Maps each popup to its view. Any category not listed keeps the HOWTO default.
		switch(category)
		{
		case Consts.PopupCategory.HOWTO:		viewCategory = Consts.ViewCategory.HOWTO;		break;
		case Consts.PopupCategory.MISSION:		viewCategory = Consts.ViewCategory.MISSION;		break;
		case Consts.PopupCategory.CREDIT:		viewCategory = Consts.ViewCategory.CREDIT;		break;
		case Consts.PopupCategory.EXITDIALOG:	viewCategory = Consts.ViewCategory.EXITDIALOG;	break;
		case Consts.PopupCategory.PUKDIALOG:	viewCategory = Consts.ViewCategory.PUK_DIALOG;	break;
		case Consts.PopupCategory.OPTION:		viewCategory = Consts.ViewCategory.OPTION;		break;
		case Consts.PopupCategory.INFORMATION:	viewCategory = Consts.ViewCategory.INFORMATION;	break;
		case Consts.PopupCategory.RECHARGE:		viewCategory = Consts.ViewCategory.RECHARGE;	break;
		case Consts.PopupCategory.STAGE:		viewCategory = Consts.ViewCategory.STAGE;		break;
		case Consts.PopupCategory.STAGEINFO:	viewCategory = Consts.ViewCategory.STAGEINFO;	break;
		case Consts.PopupCategory.LOADING:		viewCategory = Consts.ViewCategory.LOADING;		break;
		case Consts.PopupCategory.PURCHASE:		viewCategory = Consts.ViewCategory.PURCHASE;	break;
		}

		//効果音
		if(category != Consts.PopupCategory.LOADING)
		{
			if(isInside)		manageSound.PlayPaused();
			else if( category	!= Consts.PopupCategory.EXITDIALOG		&&
					 category	!= Consts.PopupCategory.INFORMATION		&&
					 category	!= Consts.PopupCategory.RECHARGE		&&
					 category	!= Consts.PopupCategory.PUKDIALOG)
				manageSound.PlayReturned();
		}

		if(category == Consts.PopupCategory.STAGEINFO)
		{
			//ゲームモードごとの説明
			if(! IsGameModeNormal())
			{
				// Other game modes fill STAGEINFO from the GAMEMODE_EXPLAIN row for gamemode:
				// entry 0 is formatted with the mission id, entry 1 is used as is, and entry 2 is
				// formatted with 1.
				MissionStageData data = getMission();
				string explain	= Utility.LocalizeText(Define.GAMEMODE_EXPLAIN[(int)gamemode][0]);
				string flavor	= Utility.LocalizeText(Define.GAMEMODE_EXPLAIN[(int)gamemode][1]);
				string level	= Utility.LocalizeText(Define.GAMEMODE_EXPLAIN[(int)gamemode][2]);
				explain	= string.Format(explain,	data.id);
				level	= string.Format(level,		1);
				PopupObject(Consts.PopupCategory.STAGEINFO).SetExplain(	explain);
				PopupObject(Consts.PopupCategory.STAGEINFO).SetFlavor(	flavor);
				PopupObject(Consts.PopupCategory.STAGEINFO).SetLevel(	level);
			}

			//単発アイテムの初期化
			if(isInside)
			{	//初回表示中はアイテム変更ボタンを隠す（間違って変更してしまうのを防ぐ）
				untouchOnetimeItems.SetActive(false);
				UpdateOnetimeItemUI();
				// The tutorial value is rewritten only on the mission that equals this unlock
				// level, and only when it is 99, so later visits leave it unchanged.
				if(IsGameModeNormal() && IsUnlock(Consts.UnlockType.ONETIMEITEM))
				{	//単発アイテムが使用解除になったその鉱山では最初の設定をする
					int utype	= 32;
					int uLV		= Define.UNLOCK_LV[utype];

					if(missionNo == uLV && storageI.LoadTutorial() == 99)
						storageI.SaveTutorial(1);
				}
				//「次回から読まない」チェックボックスの状態を更新
				toggleEveryPlay.value = storage.LoadEverPlay();
			}

			PopupObject(Consts.PopupCategory.STAGEINFO).SetGameManager(this);
		}

		// There are three shadow faders: index 2 for purchase, 1 for stage info in normal mode,
		// and 0 for everything else. Only the generic branch toggles untouchAppMigration, which is
		// active while the popup is open.
		if(category == Consts.PopupCategory.PURCHASE) {
			bgFadeShadow[2].Init(PopupObject(Consts.PopupCategory.PURCHASE));
			StartCoroutine(bgFadeShadow[2].FADE(0.2f, isInside));
		}
		else if(category == Consts.PopupCategory.STAGEINFO && IsGameModeNormal())
		{
			bgFadeShadow[1].Init(PopupObject(Consts.PopupCategory.STAGEINFO));
			StartCoroutine(bgFadeShadow[1].FADE(0.2f, isInside));
		}
		else
		{
			bgFadeShadow[0].Init(PopupObject(category));
			StartCoroutine(bgFadeShadow[0].FADE(0.2f, isInside));
			untouchAppMigration.SetActive(isInside);
		}

		// Opening path: the page is set with direction 0 (silent), the popup-specific state is
		// filled in, the view is shown, and the sequence switches to the matching WAIT state only
		// after the delay.
		if(isInside)
		{
			//ページを更新
			UpdatePopupPage(category, 0);
			if(category == Consts.PopupCategory.STAGE)
			{
				Consts.UnlockType utype = GetUnlockMap();
				PopupObject(category).SetUnlock(utype);
			}
			if(category == Consts.PopupCategory.OPTION)
				UpdateOptionPage(0);
			if(category == Consts.PopupCategory.MISSION)
				ViewObject(viewCategory).GetComponentInChildren<MissionLabel>(true).SetLabel(missionNo, gaugeMission.amount);

			//レターのイン
			if(Define.USE_LETTER && category == Consts.PopupCategory.STAGE)
			{
				ViewObject(Consts.ViewCategory.LETTER).SetActive(true);
				StartCoroutine(manageAnim.letter.IN());
				yield return new WaitForSeconds(0.1f);
			}
			//ポップアップのイン
			ViewObject(viewCategory).SetActive(true);
			StartCoroutine(manageAnim.PopupAnim(category, isInside));

			//特別なウェイト
			if(category == Consts.PopupCategory.PUKDIALOG)
			{	//購入ダイアログ
				yield return new WaitForSeconds(0.2f);
			}
			else if(category == Consts.PopupCategory.STAGE)
			{	//ステージ選択。ランプウェイトを待つ
				yield return new WaitForSeconds(0.5f);
				SetCenterOn();
				yield return new WaitForSeconds(0.1f);
			}
			else if(category == Consts.PopupCategory.RECHARGE) {
				yield return new WaitForSeconds(0.2f);
				string ingAlert = string.Empty;
				// A stored value of 2 becomes 3 and shows text 1, and a value of 10 becomes 20 and
				// shows text 2 formatted with CONTINUE_BASE. Because 3 and 20 match neither test,
				// each message appears once, and at most one appears per call.
				if(storage.LoadFirstGameOver() == 2) {
					// 1回目のゲームオーバー
					storage.SaveFirstGameOver(3);
					ingAlert = Utility.LocalizeText("FIRSTGAMEOVER-TEXT-1");
				}
				if(storage.LoadFirstGameOver() == 10) {
					// 2回目のゲームオーバー
					storage.SaveFirstGameOver(20);
					ingAlert = Utility.LocalizeText("FIRSTGAMEOVER-TEXT-2");
					ingAlert = string.Format(ingAlert, Define.CONTINUE_BASE);
				}
				if(! string.IsNullOrEmpty(ingAlert)) {
					ShowInformationDialog(Utility.LocalizeText("FIRSTGAMEOVER-TITLE"), ingAlert);
					yield return null;
				}
				yield return new WaitForSeconds(0.4f);
			}
			else
			{
				yield return new WaitForSeconds(0.6f);
			}

			//move
			switch(category)
			{
			case Consts.PopupCategory.HOWTO:		sequence = Consts.GameSequence.HOWTOWAIT;		break;
			case Consts.PopupCategory.MISSION:		sequence = Consts.GameSequence.MISSIONWAIT;		break;
			case Consts.PopupCategory.CREDIT:		break;
			case Consts.PopupCategory.EXITDIALOG:	sequence = Consts.GameSequence.EXITDIALOGWAIT;	break;
			case Consts.PopupCategory.OPTION:		sequence = Consts.GameSequence.OPTIONWAIT;		break;
			case Consts.PopupCategory.STAGE:		sequence = Consts.GameSequence.STAGEWAIT;		break;
			case Consts.PopupCategory.STAGEINFO:	sequence = Consts.GameSequence.STAGEINFOWAIT;	break;
			case Consts.PopupCategory.PUKDIALOG:	sequence = Consts.GameSequence.PUKDIALOGWAIT;	break;
			case Consts.PopupCategory.INFORMATION:	sequence = Consts.GameSequence.INFORMATIONWAIT;	break;
			case Consts.PopupCategory.RECHARGE:		sequence = Consts.GameSequence.RECHARGEWAIT;	break;
			case Consts.PopupCategory.PURCHASE:		    sequence = Consts.GameSequence.PURCHASEWAIT;	break;
			}

			// Runs only after the stage selection has reached STAGEWAIT.
			if(category == Consts.PopupCategory.STAGE)
				CheckInformation(1);
		}
		else
		{//********アウト********
			switch(category)
			{//ボタンを隠れるように
			case Consts.PopupCategory.PUKDIALOG:	shopLabelMessage.text = Utility.LocalizeText(Define.CLERK_EXPLAINS[2]);	break;
			}

			//ビュー
			StartCoroutine(manageAnim.PopupAnim(category, isInside));//ウェイトが入る

			//ボタン待ち
			if(category == Consts.PopupCategory.PUKDIALOG)
			{	//アウトプットの必要なポップアップ

				yield return new WaitForSeconds(0.2f);
				sequence = Consts.GameSequence.SHOPWAIT;//払いダイアログのシーケンスにはなかった
			}
			else if(category == Consts.PopupCategory.STAGEINFO)
			{
				// Closing stage info waits 0.6 s in normal mode. Other modes wait 0.4 s, slide the
				// letter out if it is visible, and wait 0.3 s more.
				if(Define.USE_LETTER)
				{
					if(IsGameModeNormal())
					{
						yield return new WaitForSeconds(0.3f*2.0f);
					}
					else
					{
						yield return new WaitForSeconds(0.2f*2.0f);
						if(ViewObject(Consts.ViewCategory.LETTER).activeSelf)
							StartCoroutine(manageAnim.letter.OUT());
						yield return new WaitForSeconds(0.3f);
					}
				}
				else
				{
					yield return new WaitForSeconds(0.3f*2.0f);
				}

				// Unless stage info was already closed out or a game start is pending, normal mode
				// returns to STAGEWAIT and the other modes return to TITLE.
				if(!isStageInfoOuted && sequence != Consts.GameSequence.GAMESTARTWAIT)	//ステージ選択に戻る
				{
					if(IsGameModeNormal())
					{
						sequence = Consts.GameSequence.STAGEWAIT;
					}
					else
					{
						sequence = Consts.GameSequence.TITLE;
					}
				}
			}
			else
			{
				//レターのウェイトとアウト
				if(Define.USE_LETTER && category == Consts.PopupCategory.STAGE)
				{
					yield return new WaitForSeconds(0.2f*2.0f);
					if(ViewObject(Consts.ViewCategory.LETTER).activeSelf)
						StartCoroutine(manageAnim.letter.OUT());
					yield return new WaitForSeconds(0.3f);
				}
				else
					yield return new WaitForSeconds(0.3f*2.0f);

				//ゲーム中の表示名をポーズメニューにリンクするためだけのフラグ
				if(showsPauseMenu &&
				   ( category == Consts.PopupCategory.MISSION || category == Consts.PopupCategory.OPTION ))
				{
					sequence = Consts.GameSequence.PAUSEMENU;
				}
				//購入キャンセルの場合はポーズ復帰する
				else if(category == Consts.PopupCategory.PURCHASE || category == Consts.PopupCategory.OPTION)
				{
					sequence = oldsequence;
					oldsequence = Consts.GameSequence.EMPTY;
				}
				// the how-to and the credit close back to the options they were opened from
				else if(category == Consts.PopupCategory.HOWTO || category == Consts.PopupCategory.CREDIT)
					sequence = Consts.GameSequence.OPTIONWAIT;
				//ポップアップに付随する処理
				else if(category == Consts.PopupCategory.LOADING) {
					// CAN NOTHING
				}
				//その他……ステージ決定以外にステージ選択に戻る
				else if(! startsMission && ! isStageInfoOuted)
					sequence = Consts.GameSequence.TITLE;

				// Cleared on every close except through the PUKDIALOG and STAGEINFO branches.
				showsPauseMenu		= false;
			}
			// INFORMATION and RECHARGE are handled after the general branch, so their sequence
			// overrides any TITLE set there.
			ViewObject(viewCategory).SetActive(false);
			if(Define.USE_LETTER && category == Consts.PopupCategory.STAGE)
			{
				ViewObject(Consts.ViewCategory.LETTER).SetActive(false);
			}

			if(category == Consts.PopupCategory.INFORMATION)
			{
				// Example: closing INFORMATION with showNextMission true clears the flag and goes
				// to STAGEWAIT. Otherwise it goes to GAMERESULTWAIT.
				if(showNextMission)
				{
					showNextMission = false;
					sequence = Consts.GameSequence.STAGEWAIT;
				}
					else
					sequence = Consts.GameSequence.GAMERESULTWAIT;
			}
			if(category == Consts.PopupCategory.RECHARGE)
			{
				// RECHARGE goes to RECHARGEWORK when a recharge was chosen, and to GAMERESULTWAIT
				// otherwise.
				if(usesRecharge)	sequence = Consts.GameSequence.RECHARGEWORK;
				else				sequence = Consts.GameSequence.GAMERESULTWAIT;
			}//ゲーム側に丸投げだったがよくないのでここで状態遷移する
		}
	}

	private void UpdatePopupPage(Consts.PopupCategory p_category, int direction)
	{
		//効果音
		{
			// Direction -1 and 1 play the paper sounds. Direction 0 is the silent first display
			// from ShowPopup.
			if(direction == -1)	manageSound.PlayPaperOUT();
			if(direction ==  1)	manageSound.PlayPaperIN();
		}

		// Only STAGE has an end page, equal to missions.Length. Other popups pass -1.
		int endPage = -1;
		if(p_category == Consts.PopupCategory.STAGE)
			endPage = missions.Length;

		int lastPage = 0;
		// The saved last page is read only the first time STAGE is paged, because usesLastpage
		// stays true afterwards. All later calls pass 0.
		if(!usesLastpage && p_category == Consts.PopupCategory.STAGE)
		{
			usesLastpage	= true;
			lastPage		= storage.LoadLastPage();
		}
		
		PopupObject(p_category).SetPage(direction, endPage, lastPage);
		
		if(p_category == Consts.PopupCategory.STAGEINFO) {
			PopupObject(p_category).SetGameMode(gamemode);
			PopupObject(p_category).SetSubSprite(getMission(), storageM.LoadRate(missionNo));
		}

		//ボタン
		int buttonCategory = p_category == Consts.PopupCategory.OPTION ? (int)Consts.ButtonCategory.OPTION_PAGE : -1;
		// STAGE always shows both arrows. Other popups ask the popup for HasPrev and HasNext; slot
		// 1 is previous and slot 2 is next.
		if(ButtonSize(buttonCategory) > 2)
		{
				bool isPrev	= p_category == Consts.PopupCategory.STAGE ? true : PopupObject(p_category).HasPrev();
				bool isNext	= p_category == Consts.PopupCategory.STAGE ? true : PopupObject(p_category).HasNext();
				buttons[buttonCategory][1].gameObject.SetActive( isPrev );
				buttons[buttonCategory][2].gameObject.SetActive( isNext );
		}

		// The OPTIONS view is visible only while the option popup is on page 0.
		if(p_category == Consts.PopupCategory.OPTION)
			ViewObject(Consts.ViewCategory.OPTIONS).SetActive(PopupObject(p_category).Page == 0);
	}

	//ポップアップINの雑多
	private IEnumerator ExitDialogProcess(int mode)
	{		
		//ゲーム停止
		sequence = Consts.GameSequence.GAMESTOP;


		// Mode 0 plays cancel and moves to EXITDIALOGOUT. Mode 1 saves, pauses the BGM and quits.
		// Any other mode leaves the game at GAMESTOP.
		switch(mode)
		{
		case 0:	//no
			manageSound.PlayCancel();
			sequence = Consts.GameSequence.EXITDIALOGOUT;
			break;
		case 1:	//yes	
			//ゲーム終了の処理
			storage.MasterSave();
			manageSound.PauseBGM();
			Application.Quit();
			break;
		}
		yield return new WaitForSeconds(0);
	}

	/// <summary>
	/// Yes saves and quits, and No returns through EXITDIALOGOUT; both are wired below.
	/// </summary>
	private void ShowExitDialog()
	{
		string	ingText		= Utility.LocalizeText("DIALOG-EXIT-TEXT");
		string	ingTitle	= Utility.LocalizeText("DIALOG-EXIT-TITLE");
		messageDialog.SetType(MessageDialog.MessageDialogType.YES_NO, MessageDialog.MessageDialogColor.NORMAL);
		messageDialog.SetText(		ingText,	ingTitle);
		messageDialog.OnYesClicked	= ExitDialogYesClicked;
		messageDialog.OnNoClicked	= ExitDialogNoClicked;
		manageSound.PlayPaused();
		messageDialog.Show(true);
	}
	
	private IEnumerator CloseExitDialog()
	{
		// After half a second the game returns to the title.
		yield return new WaitForSeconds(0.5f);
		sequence = Consts.GameSequence.TITLE;
	}

	//MessageDialog関係。2013.11.24以降追加
	private void ExitDialogYesClicked() {
		storage.MasterSave();
		manageSound.PauseBGM();
		Application.Quit();
	}
	private void ExitDialogNoClicked() {
		// No acts only while the game is at GAMESTOP, so a click that arrives after the state has
		// moved on does nothing.
		if(sequence == Consts.GameSequence.GAMESTOP) {
			manageSound.PlayCancel();
			sequence = Consts.GameSequence.EXITDIALOGOUT;
		}
	}
	//---
	private void ShowInformationDialog(string title, string text)
	{
		messageDialog.SetType(MessageDialog.MessageDialogType.OK_ONLY, MessageDialog.MessageDialogColor.NORMAL);
		messageDialog.SetText(text, title);
		messageDialog.OnOKClicked	= InformationOKClicked;
		manageSound.PlayPaused();
		messageDialog.Show(true);
	}
	//MessageDialog関係。2013.12.24以降追加
	private void InformationOKClicked() {
		manageSound.PlayOK();
	}

	private void ShowErrorDialog(string title, string text)
	{
		messageDialog.SetType(MessageDialog.MessageDialogType.OK_ONLY, MessageDialog.MessageDialogColor.ALERT);
		messageDialog.SetText(text, title);
		messageDialog.OnOKClicked	= InformationOKClicked;
		manageSound.PlayPaused();
		messageDialog.Show(true);
	}

	//-
	private void ShowOrichalcumBuyPrompt() {
		string	ingTitle	= Utility.LocalizeText("OPTION-DIALOG-CONFIRM-TITLE");
		string	ingText		= Utility.LocalizeText("CONTINUE-SHORTAGE-DIALOG");
		messageDialog.SetType(MessageDialog.MessageDialogType.YES_NO, MessageDialog.MessageDialogColor.NORMAL);
		messageDialog.SetText(ingText, ingTitle);
		messageDialog.OnYesClicked	= OrichalcumBuyPromptYesClicked;
		messageDialog.OnNoClicked	= OrichalcumBuyPromptNoClicked;
		manageSound.PlayPaused();
		messageDialog.Show(true);
	}
	//MessageDialog関係。2013.12.24以降追加
	private void OrichalcumBuyPromptYesClicked() {
		StartCoroutine(OrihalcumBuyYesSub());
		KPI.PurchasePromptDialog(true);
	}
	private IEnumerator OrihalcumBuyYesSub() {
		yield return new WaitForSeconds(0.5f);
		// oldsequence is captured after the delay, so it holds the state at that moment.
		// PurchaseIn's error path and the purchase close restore it.
		oldsequence = sequence;
        sequence = Consts.GameSequence.PURCHASEIN;
	}
	private void OrichalcumBuyPromptNoClicked() {
		manageSound.PlayCancel();
		KPI.PurchasePromptDialog(false);
	}

	//-
	private bool CanShowWorkExitDialog(bool isPaused)
	{
		// Example: in normal mode, paused, with no gems and no item, the result is false. In other
		// modes only a paused game with a break or a selected item asks.
		bool usesOnetimeItem	= UseOnetimeItem();
		// Any collected gem or a selected one-time item means leaving the stage would lose
		// something, so the confirm dialog is shown.
		int gemCount	= countRUBY + countEMERALD + countSAPPHIRE + countORICHALCUM;
		//ストーリーモード
		if(IsGameModeNormal())
		{
			// In normal mode, when not paused and CheckMission is true, leaving needs no
			// confirmation.
			if(! isPaused && CheckMission())
				return false;
			
			//アイテムを使っている或は、1回以上触った
			if(gemCount > 0 || usesOnetimeItem)
				return true;
		}
		else
		{
			//ポーズ以外
			if(! isPaused)
				return false;
			
			if(breakCounter > 0 || usesOnetimeItem)
				return true;
		}

		return false;
	}

	private void ShowWorkExitDialog(bool isTitle)
	{
		string	ingTitle	= Utility.LocalizeText("WORKEXIT-TITLE");
		// The message key depends on the mode. A note about the one-time item is appended after a
		// blank line when any item is selected.
		string	ingText		= Utility.LocalizeText(IsGameModeNormal() ? "WORKEXIT-TEXT-WORK" : "WORKEXIT-TEXT-ENDLESS");
		if(UseOnetimeItem())
			ingText		+= "\n \n" + Utility.LocalizeText("WORKEXIT-TEXT-USEONETIMEITEM");
		
		messageDialog.SetType(MessageDialog.MessageDialogType.YES_NO, MessageDialog.MessageDialogColor.NORMAL);
		messageDialog.SetText(ingText,	ingTitle);
		// The Yes handler decides the target sequence: GAMEEND from the title path, GAMERETRY
		// otherwise.
		if(isTitle == true)
			messageDialog.OnYesClicked	= WorkExitYESClickedByTitle;
		else
			messageDialog.OnYesClicked	= WorkExitYESClickedByRetry;
		messageDialog.OnNoClicked		= WorkExitNoClicked;
		manageSound.PlayPaused();
		messageDialog.Show(true);
	}
	//-
	private void WorkExitYESClickedByTitle()
	{
		manageSound.PlayCancel();
		StartCoroutine(WorkExitYESClickedSub(Consts.GameSequence.GAMEEND));
	}
	private void WorkExitYESClickedByRetry()
	{
		manageSound.PlayCancel();
		StartCoroutine(WorkExitYESClickedSub(Consts.GameSequence.GAMERETRY));
	}
	private IEnumerator WorkExitYESClickedSub(Consts.GameSequence seq)
	{
		oldsequence = sequence;	//mainButtonWorkExit()に合わせてここで状態保持
		// The sequence changes at once. The following wait only delays the end of the coroutine.
		sequence = seq;
		yield return new WaitForSeconds(0.5f);
	}
	private void WorkExitNoClicked()
	{
		manageSound.PlayCancel();
	}

	private void UpdateOnetimeItemUI()
	{
		// When the mission does not allow one-time items, "-NOT" is appended to every text key
		// used here.
		string ingNotModifier = currentMission.useONETIME ? string.Empty : "-NOT";
		labeOnetimeTitle.text	= Utility.LocalizeText("ONETIMEITEM-HEADER"		+ ingNotModifier);
		labeOnetimeExplain.text	= Utility.LocalizeText("ONETIMEITEM-SELECT"		+ ingNotModifier);
		// The loop runs over onetimeItems.Length but picks items through Define.ONETIME_USED[i],
		// so that table needs at least that many entries.
		for(int i = 0; i < onetimeItems.Length; i++)
		{
			int onetimeArrayNo	= Define.ONETIME_USED[i];
			OnetimeItem	onetime			= onetimeItems[onetimeArrayNo];

			onetime.SetSelected(false);
			int originalConsumeNum = 0;
			// Only items used before show their orichalcum cost. Never-used items show 0.
			if(storageI.UsedOnetimeItem(onetime.GetOnetimeName()))
				originalConsumeNum = onetime.GetConsumeOrichalcumNum();
			
			bool locked = ! currentMission.useOneItem(onetimeArrayNo);
			if(Define.DEBUG_FORCE_OPEN_ONETIMEITEM)
				locked = false;
			// An item is locked when the current mission does not allow it, unless the debug flag
			// forces it open.
			onetimeItemDatas[i].SetData(onetimeArrayNo, originalConsumeNum, locked);
			onetimeItemDatas[i].toggle.value	= false;
			onetimeItemDatas[i].toggle.locked	= locked;

			//妙に面倒
			EventDelegate eDelegate		= new EventDelegate(this, "OnChangeOnetimeItemState");
			EventDelegate.Parameter par	= eDelegate.parameters[0];
			par.obj							= onetimeItemDatas[i].toggle;
			onetimeItemDatas[i].toggle.data	= onetime;//これがセットしていないとnull例外
			onetimeItemDatas[i].toggle.onChange.Clear();
			onetimeItemDatas[i].toggle.onChange.Add(eDelegate);
		}

		// The running price starts at 0, and the trial mark is hidden for each new display.
		onetimePrice						= 0;
		labeOnetimePrice.text				= string.Format(Utility.LocalizeText("ONETIMEITEM-PRICE" + ingNotModifier), onetimePrice);
		spriteOnetimeTrial.gameObject.SetActive(false);
	}

	public void OnChangeOnetimeItemState(CustomUIToggle obj)
	{
		// Toggle changes outside STAGEINFOWAIT are only logged, so the initial setup above does
		// not change the price.
		if(sequence != Consts.GameSequence.STAGEINFOWAIT)
		{
			Debug.Log("OnChangeOnetimeItemState " + obj.ToString());
			return;
		}

		bool used = false;
		if(obj != null)
		{
			CustomUIToggle toggle = obj.GetComponent<CustomUIToggle>();
			if(toggle != null && !toggle.IsStarting())
			{
				OnetimeItem item = (OnetimeItem)toggle.data;
				if(item.IsUnlock(storage.LoadUnlockMission()) || Define.DEBUG_FORCE_OPEN_ONETIMEITEM)
				{
					// While the announcement is showing, the toggle is forced off. The item is
					// then recorded as unselected and its cost is subtracted, and the clamp below
					// keeps the total at 0 or more.
					if(announce.showing) {	// ONETIMEITEMの異常を知らせている……
						toggle.value = false;
					}
					else if(toggle.value == true)
					{
						manageSound.PlaySwithing();
						labeOnetimeTitle.text		= item.GetName();
						labeOnetimeExplain.text		= item.GetExplain();
					}
					else
					{
						manageSound.PlayEquipOFF();
						labeOnetimeTitle.text		= Utility.LocalizeText("ONETIMEITEM-HEADER");
						labeOnetimeExplain.text		= Utility.LocalizeText("ONETIMEITEM-SELECT");
					}

					// Only previously used items cost orichalcum. Example: cost 5 gives 0 → 5 on
					// select and 5 → 0 on deselect. A never-used item stays free and sets used,
					// which shows the trial sprite.
					int addprice		= 0;
					if(storageI.UsedOnetimeItem(item.GetOnetimeName()))
						addprice		= item.GetConsumeOrichalcumNum();
					else if(toggle.value == true)
						used = true;
					item.SetSelected(toggle.value);

					onetimePrice		+= (addprice * (! item.IsSelected() ? -1 : 1));
				}
			}
			
			if(onetimePrice < 0)
				onetimePrice = 0;

			string ingNotModifier = currentMission.useONETIME ? string.Empty : "-NOT";
			labeOnetimePrice.text			= string.Format(Utility.LocalizeText("ONETIMEITEM-PRICE" + ingNotModifier), onetimePrice);
		}

		// used is true only when this change selected a never-used item, so the trial sprite
		// reflects the latest toggle.
		spriteOnetimeTrial.gameObject.SetActive(used);
	}

	private bool UseOnetimeItem()
	{
		bool ret = false;

			// Returns true as soon as any item is selected, and false for an empty array.
			foreach(OnetimeItem onetime in onetimeItems)
			{
				if(onetime.IsSelected())
				{
					ret = true;
					break;
				}
			}

		return ret;
	}

	private IEnumerator PushRock(bool canBreaking, bool isDrop, int mineX, int mineY, bool execViewMove, bool execPushRock, bool isReverse, bool isAntiGrav, bool isPanic, bool isSpecial)
	{
		//セルアニメ開始
		{
			Rock rock = rocks[mineTapAreaNow, mineY];
			Vector3 pos;

			// When the rock cannot break, only a 0.1 s wait runs here. The effect toggles below
			// still apply.
			if(canBreaking)	//通常時は当然耐えられるなら砕かない
			{
				//文系本部では取得待ちなしで表示しこ表示完了を待つ
				if(isDrop)
				{
					// A column drop waits for the break animation before the rocks are moved.
					yield return StartCoroutine(rock.BreakOut(isSpecial));
				}
				else
				{
					StartCoroutine(rock.BreakOut(isSpecial));
					
					//カラーで破壊後の岩が見えているので背景をマスクするやつ 位置合わせのため先に行う
					float moveGroundY	= 0.0f;
					// The shift depends on which moves run: view move only gives one
					// ROCK_MERGIN_HEI, push only gives two, both give one, and neither gives 0.
					if( execViewMove && !execPushRock)	moveGroundY = Define.ROCK_MERGIN_HEI;
					if(!execViewMove &&  execPushRock)	moveGroundY = Define.ROCK_MERGIN_HEI * 2.0f;
					if( execViewMove &&  execPushRock)	moveGroundY = Define.ROCK_MERGIN_HEI;
					
					Vector3 animPosition = Vector3.zero;
					animPosition.y		+= moveGroundY;
					
					rock.SetColliderActive(false);
					yield return StartCoroutine(
						manageAnim.bg.OUT(Vector3.zero, animPosition, isSpecial ? 0.1f : 0.23f));
					manageAnim.bg.Reset();
					
					//モデルを表示しない設定
					{
						rock.category = Consts.RockCategory.MINED;
					}

					//例のアレ。破壊したので岩を下げる
					pos			= ViewTransform(Consts.ViewCategory.GROUND).localPosition;
					// Below the threshold ROCK_MERGIN_HEI × (7 + 2 × ROCK_MAX_Y_OFFSET), ground
					// and sky simply move. Beyond it the background tiles are recycled instead.
					float offset = 7.0f + Define.ROCK_MAX_Y_OFFSET * 2.0f;
					if(pos.y < Define.ROCK_MERGIN_HEI * offset)
					{

						//従来の背景
						pos				= ViewTransform(Consts.ViewCategory.GROUND).localPosition;
						pos.y			+= moveGroundY;
						ViewTransform(Consts.ViewCategory.GROUND).localPosition	= pos;
						pos				= ViewTransform(Consts.ViewCategory.SKY).localPosition;
						pos.y			+= moveGroundY;
						ViewTransform(Consts.ViewCategory.SKY).localPosition	= pos;
					}
					else
					{	//背景のマッハスクロール
						for(int i = 0; i < Define.BG_MAX + Define.ROCK_MAX_Y_OFFSET; i++)
						{
							// A tile at positionY 0 or above is moved down by height × (BG_MAX +
							// ROCK_MAX_Y_OFFSET) and given a new type. All tiles then shift by
							// moveGroundY.
							if(backgrounds[i].positionY >= 0)
							{
								backgrounds[i].positionY	-= (backgrounds[i].height * (Define.BG_MAX + Define.ROCK_MAX_Y_OFFSET));
								backgrounds[i].type			= CreateBGType();
							}
							backgrounds[i].positionY	+= moveGroundY;
						}

						//カットライン
						for(int i = 0; i < cutlines.Length; i++)//line-cutfield
							cutlines[i].Move(moveGroundY);
					}
				}

				//従来のレーン移動
				if(canBreaking)
				{
					if(execViewMove && !isDrop)
					{
						// pushCounter alternates between 0 and 1: 0 moves the lane up by
						// ROCK_MERGIN_HEI and 1 moves it down, so every two pushes return it to
						// its start.
						float moveY			= (pushCounter % 2 != 0 ? -1.0f : 1.0f) * (Define.ROCK_MERGIN_HEI);
						pushCounter++;
						if(pushCounter > 1)		pushCounter = 0;
						pos					= ViewTransform(Consts.ViewCategory.ROCK).localPosition;
						pos.y				+= moveY;
						ViewTransform(Consts.ViewCategory.ROCK).localPosition	= pos;
					}
				}
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
			}
		} 
		//---ここまでレーン移動

		if(canBreaking)
		{
			//列落下なら要素数-1位置の岩を現列に引っ張って詰め詰め
			if(isDrop)
			{
				// Each pass copies the rock above into the current cell and marks the source
				// MINED. The walk goes up while the next rock is a drop type. The count check
				// allows at most three copies; example: from mineY 5 it copies 4→5, 3→4, 2→3 and
				// then stops.
				bool dropping = true;
				int crt = mineY;
				int old = mineY - 1;
				int count = 0;
				while(dropping)
				{
					//カウントオーバー
					if(count > 2)
					{
						dropping = false;
						break;
					}

					// Clears the special or rotation flags when the rock about to be overwritten
					// is of that kind.
					CheckRock(mineX, crt);


					rocks[mineX, crt].Copy(rocks[mineX, old]);
					
					//needs one old delete
					rocks[mineX, old].category = Consts.RockCategory.MINED;
					
					//end condition
					if(old <= 0)
					{
						dropping = false;
						break;
					}
					
					//continue condition
					if(!rocks[mineX, old-1].IsRockTypeDrop())
					{
						dropping = false;
						break;
					}

					crt		 = old;
					old		 = crt - 1;
					count ++;
				}
			}
		}


		//特殊効果がRockと一緒でないとダメなのでここで起動
		if(isReverse)		switchesReverse		= !switchesReverse;
		if(isAntiGrav) {
			switchesAntiGrav	= !switchesAntiGrav;
		}
		// Rotation is reapplied when either switch flipped or a panic countdown is running.
		if(isReverse
		   || isAntiGrav
		   || countdownPanic >= 0)
		{
			SetRockRotation();
		}

		{
			if(canBreaking)
			{
				if(execPushRock && !isDrop)
				{
					// Every column shifts one row toward index 0, taking the current reverse
					// state. AddRock then refills the last row, index ROCK_MAX_Y +
					// ROCK_MAX_Y_OFFSET - 1.
					int blankPosition		= Define.ROCK_MAX_Y + Define.ROCK_MAX_Y_OFFSET - 1;
					for(int x = 0; x < Define.ROCK_MAX_X; x ++)
					{
						CheckRock(x, 0);
						for(int y = 0; y < blankPosition; y++)
						{
							rocks[x, y].Copy(rocks[x, y+1]);

							rocks[x, y].reverse	= switchesReverse;
						}
					}
					//あたらしいの
					AddRock(blankPosition);
				}
			}
		}
		
		// Only non-special pushes end with a short wait.
		if(isSpecial == false)
			yield return new WaitForSeconds(0.01f);	//0.1f/10List
	}

	private void CheckRock(int x, int y) {// dropできないことになっていたが、SpecialもRotationも通すことにした。
		Consts.RockType type = rocks[x,y].type;
		if(IsBurstQuavolix(type)) {
			addsSpecialRock = false;
		}
		if(IsRotationQuavolix(type)) {
			addsRotationRock = false;
		}
	}

	/// <summary>
	/// Resets all per-run counters and flags. Rotation is applied after the switches are cleared,
	/// so it matches the cleared state. mineTapAreaOld is -1 so there is no previous area, and
	/// bonusCounter starts at 1.
	/// </summary>
	private void RefreshRock() {
		switchesReverse		= false;
		switchesAntiGrav	= false;
		countdownPanic		= 0;
		this.SetRockRotation();
		rockCounter			= 0;
		mineCounter			= 0;
		pushCounter			= 0;
		sameCounter			= 0;
		breakCounter		= 0;
		scoreCounter		= 0;
		mineTapAreaNow		= 0;
		mineTapAreaOld		= -1;
		bonusCounter		= 1;
		for(var i = 0; i < skipCounterL.Length; i++) {
			skipCounterL[i]	= 0;
			skipCounterR[i]	= 0;
		}

		addsSpecialRock		= false;
		addsRotationRock	= false;
		burst.Reset(this.GetBurst());
		burst.ResetMessage();
		burstLV				= 0;

		isStarted			= false;

		// Fills every row, including the offset rows, with new rocks.
		for(int y = 0; y < Define.ROCK_MAX_Y + Define.ROCK_MAX_Y_OFFSET; y++)
			AddRock(y);
	}
}
