using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// GameManager: start-up steps, view accessors, input handlers, mode and character change, shop and store.
/// </summary>
public partial class GameManager : MonoBehaviour, IButtonConfig, IEventConfig {

	/// <summary>
	/// The type each button of a category starts with, slot by slot. The power-up kit rows get theirs from
	/// UpdatePUKButtons, and the view-owned categories build their own buttons.
	/// </summary>
	private static readonly Dictionary<Consts.ButtonCategory, Consts.ButtonType[]> BUTTON_TYPES = new Dictionary<Consts.ButtonCategory, Consts.ButtonType[]> {
		{ Consts.ButtonCategory.TITLE, new Consts.ButtonType[] { Consts.ButtonType.TITLE_PLAY, Consts.ButtonType.TITLE_SHOP, Consts.ButtonType.TITLE_CHARACTER, Consts.ButtonType.TITLE_OPTION, Consts.ButtonType.TITLE_LEADERBOARD, Consts.ButtonType.TITLE_STATUS } },
		{ Consts.ButtonCategory.TITLE_MODECHANGE, new Consts.ButtonType[] { Consts.ButtonType.MODECHANGE_LEFT, Consts.ButtonType.MODECHANGE_RIGHT } },
		{ Consts.ButtonCategory.GAME, new Consts.ButtonType[] { Consts.ButtonType.GAME_PAUSE } },
		{ Consts.ButtonCategory.PAUSE, new Consts.ButtonType[] { Consts.ButtonType.GAME_PLAY, Consts.ButtonType.GAME_TITLE, Consts.ButtonType.GAME_RETRY, Consts.ButtonType.PAUSE_MISSION, Consts.ButtonType.PAUSE_OPTION } },
		{ Consts.ButtonCategory.RESULT, new Consts.ButtonType[] { Consts.ButtonType.GAME_TITLE, Consts.ButtonType.GAME_RETRY, Consts.ButtonType.GAME_CONTINUE, Consts.ButtonType.SHARE, Consts.ButtonType.SHARE_TWITTER, Consts.ButtonType.STAGEINFO_HELP, Consts.ButtonType.SHARE_FACEBOOK, Consts.ButtonType.SHARE_EVERYPLAY } },
		{ Consts.ButtonCategory.CONTINUE, new Consts.ButtonType[] { Consts.ButtonType.CONTINUE_ORICHALCUM, Consts.ButtonType.CONTINUE_MOVIE, Consts.ButtonType.CONTINUE_CANCEL } },
		{ Consts.ButtonCategory.MISSION_SELECT, new Consts.ButtonType[] { Consts.ButtonType.MISSION_CANCEL } },
		{ Consts.ButtonCategory.PAGE, new Consts.ButtonType[] { Consts.ButtonType.PAGE_PREV, Consts.ButtonType.PAGE_NEXT } },
		{ Consts.ButtonCategory.MISSION_INFORMATION, new Consts.ButtonType[] { Consts.ButtonType.GAME_PLAY, Consts.ButtonType.CANCEL_SQUARE, Consts.ButtonType.STAGEINFO_HELP, Consts.ButtonType.STAGEINFO_SHOP } },
		{ Consts.ButtonCategory.SHOP, new Consts.ButtonType[] { Consts.ButtonType.SHOP_EXIT, Consts.ButtonType.SHOP_STATUS, Consts.ButtonType.SHOP_TRADEMAG } },
		{ Consts.ButtonCategory.SHOP_TAB, new Consts.ButtonType[] { Consts.ButtonType.SHOPTAB_POWERUP, Consts.ButtonType.SHOPTAB_EQUIP, Consts.ButtonType.SHOPTAB_TRADE, Consts.ButtonType.SHOPTAB_PURCHASE } },
		{ Consts.ButtonCategory.SHOP_DIALOG, new Consts.ButtonType[] { Consts.ButtonType.PUK_OK, Consts.ButtonType.CANCEL_SQUARE } },
		{ Consts.ButtonCategory.PURCHASE, new Consts.ButtonType[] { Consts.ButtonType.PURCHASE } },
		{ Consts.ButtonCategory.PURCHASE_INFORMATION, new Consts.ButtonType[] { Consts.ButtonType.CANCEL_SQUARE } },
		{ Consts.ButtonCategory.OPTION_PAGE, new Consts.ButtonType[] { Consts.ButtonType.CANCEL_SQUARE, Consts.ButtonType.OPTION_PREV, Consts.ButtonType.OPTION_NEXT } },
	};

	/// <summary>
	/// Death rocks the equipment and the one-time item still let the automaton survive in this run.
	/// </summary>
	private int toughCount = 0;

//■========================================================================■
//■							初期化
//■========================================================================■
	/// <summary>
	/// The save data is opened first, because the rest of GameInitStart reads and writes it.
	/// </summary>
	private void GameLoad()
	{
		storage = new Storage();
		storageM = new StorageMission();
		storageI = new StorageItem();
		currentMission = new MissionStageData(0);
	}

	/// <summary>
	/// Puts back everything a run changes, so the title, a retry and the next run start clean.
	/// </summary>
	private void GameInit()
	{
		isDeathState = false;
		usesSpecialRock = false;
		usesBonusTime = false;
		usePinchBGM = false;
		pinchTime = 0f;
		preparesBurst = false;
		burstCount = 0;
		delayTime = 0f;
		depthMeter = 0;
		depthLV = 0;
		countRUBY = countEMERALD = countSAPPHIRE = countORICHALCUM = 0;
		prevRUBY = prevEMERALD = prevSAPPHIRE = prevORICHALCUM = 0;
		continueCurrentTotalBurst = continueCurrentTotalGem = continueCurrentTotalQuavolix = continueCurrentTotalDepth = 0;
		continueCurrentTotalScore = 0;
		endlessbonus = 0;
		rechargeCount = 0;
		rechargeCheck = 0;
		rechargeMovieCount = 0;
		usesRecharge = false;
		oldHighScore = -99;
		startsMission = false;
		showsPauseMenu = false;
		usedAnnounce = false;
		for (int i = 0; i < gems.Length; i++) {
			gems[i] = 0;
		}
		if (automata.character == null) {
			automata.character = characters[0];
		}
		automata.status = Consts.AutomataStatus.STANDBY;
		foreach (KeyValuePair<Consts.ButtonCategory, Consts.ButtonType[]> pair in BUTTON_TYPES) {
			for (int i = 0; i < pair.Value.Length; i++) {
				ButtonObject(pair.Key, i).type = pair.Value[i];
			}
		}
		ViewObject(Consts.ViewCategory.RESULT).SetActive(false);
		ViewObject(Consts.ViewCategory.MESSAGE).SetActive(false);
		ViewObject(Consts.ViewCategory.FIXED_INFO_TOP).SetActive(false);
		ViewObject(Consts.ViewCategory.FIXED_INFO_BOTTOM).SetActive(false);
		ViewObject(Consts.ViewCategory.PAUSEMENU_M).SetActive(false);
		ViewObject(Consts.ViewCategory.TITLE).SetActive(true);
		ViewObject(Consts.ViewCategory.TOUCH).SetActive(true);
		ResetViewPosition(Consts.ViewCategory.ROCK);
		ResetViewPosition(Consts.ViewCategory.GROUND);
		ResetViewPosition(Consts.ViewCategory.SKY);
		bgCounter = 0;
		for (int i = 0; i < backgrounds.Length; i++) {
			AddBackGround(i);
		}
		RefreshRock();
		BatteryInit();
		DepthInit();
	}

	/// <summary>
	/// INIT_DATA: the stage map from the mission table, the selected mission, the shop's state and the
	/// ad settings that came from the server.
	/// </summary>
	private IEnumerator GameInitData()
	{
		Debug.Log("GameInitData");
		yield return null;

		missions = MissionStageData.LoadTable();
		missionMax = 0;
		foreach (MissionStageData[] page in missions) {
			missionMax += page.Length;
		}

		// one stage cell and one page light per page; the cell under a gate shows its stars
		yield return null;
		stagecellLists = new StageCell[missions.Length];
		pagelights = new PageLight[missions.Length];
		int clear = storage.LoadMissionSize() / Define.STAGE_COUNT;
		// the gates already open, one bit a page: their gates start hidden
		int open = 0;
		for (int i = 0; i < missions.Length; i++) {
			open |= storage.LoadUnlockGate(i) ? 1 << i : 0;
		}
		for (int i = 0; i < missions.Length; i++) {
			int star = (i > 0) ? GetStarCount(i - 1) : 0;
			int need = (i < gates.Length) ? gates[i].value : 0;
			GameObject cell = StageCell.Instantiate(stageCenterOnChilden.gameObject, open, (Consts.StageBGType)0, i, missions.Length, star, need, i <= clear);
			stagecellLists[i] = cell.GetComponent<StageCell>();
			pagelights[i] = PageLight.Instantiate(PageLightView, i).GetComponent<PageLight>();
		}
		StageInit();
		yield return null;
		UpdateGateNum();
		finishStageLoad = true;

		// the mission that comes next, and the endless level reached so far
		setMission(Mathf.Min(storage.LoadMissionSize(), missionMax - 1));
		endlessLV = EndlessMaxLV();

		// shop state, and the status display as the player left it
		if (storage.LoadShowStatus()) {
			showsStatusMode = true;
			StartCoroutine(manageAnim.showstatus.IN());
			StartCoroutine(manageAnim.statusarrow.ROTATEIN());
		}
		equipment = storage.LoadUseEquipment();
		UpdateEquipment();
		UpdatePUKButtons();
		EquipmentCellCheck();
		isUnlockEquipment = CheckEquipmentUnlock();

		// movie rewards weighted by the ratios the server sent
		movieRewards = new MobileAdsManager.MovieReward[] {
			new MobileAdsManager.MovieReward(MobileAdsManager.MovieRewardType.Tapjoy, storage.LoadAdRatioTapjoy()),
			new MobileAdsManager.MovieReward(MobileAdsManager.MovieRewardType.Adfurikun, storage.LoadAdRatioAdfurikun()),
		};

		sequence = Consts.GameSequence.INIT_END;
	}

	/// <summary>
	/// INIT_END: the title screen. A version-up bonus is given once when the app version changed.
	/// </summary>
	private IEnumerator GameInitEnd()
	{
		Debug.Log("GameInitEnd");
		yield return null;

		GameInit();
		UpdateTitle();
		titleLabelVER.text = Application.version;
		titleLabelID.text = storage.LoadAccessCode();
		HidePopupLoading();
		bgCover.SetActive(false);
		ShowBanner(true);

		string version = storage.LoadAppVersion();
		if (!string.IsNullOrEmpty(version) && version != Application.version) {
			versionupbonusDialog.SetNum();
			versionupbonusDialog.Show(true);
		}
		storage.SaveAppVersion(Application.version);
		storage.MasterSave();

		yield return new WaitForSeconds(0.5f);
		sequence = Consts.GameSequence.TITLE;
	}

	/// <summary>
	/// The title's mode sprite, texts and clouds follow the game mode.
	/// </summary>
	private void UpdateTitle()
	{
		bool isNormal = IsGameModeNormal();
		titleGameMode.spriteName = "TITLE-MODE-" + gamemode;
		infoGameMode.spriteName = "GAMEINFO-MODE-" + gamemode;
		titleLabelGameMode.text = Utility.LocalizeText(Define.GAMEMODE_EXPLAIN[(int)gamemode][1]);
		ViewObject(Consts.ViewCategory.CLOUD_NORMAL).SetActive(isNormal);
		ViewObject(Consts.ViewCategory.CLOUD_ENDLESS).SetActive(!isNormal);
	}

//■========================================================================■
//■							ビュー
//■========================================================================■
	private GameObject ViewObject(Consts.ViewCategory category)
	{
		return gameViews[(int)category];
	}

	private Transform ViewTransform(Consts.ViewCategory category)
	{
		return ViewTransform((int)category);
	}

	private Transform ViewTransform(int category)
	{
		return gameViews[category].transform;
	}

	private void ResetViewPosition(Consts.ViewCategory category)
	{
		ViewTransform(category).localPosition = gamePositions[(int)category];
	}

	private Button ButtonObject(Consts.ButtonCategory category, int index = 0)
	{
		return ButtonObject((int)category, index);
	}

	private Button ButtonObject(int category, int index = 0)
	{
		return buttons[category][index];
	}

	/// <summary>
	/// An unknown category has no buttons.
	/// </summary>
	private int ButtonSize(int category)
	{
		if (category < 0 || category >= buttons.Length) {
			return 0;
		}
		return buttons[category].Length;
	}

	private PopupManager PopupObject(Consts.PopupCategory category)
	{
		return managePopups[(int)category];
	}

	private void SetLabel(Consts.LabelCategory category, string text)
	{
		gameLabels[(int)category].text = text;
	}

//■========================================================================■
//■							ゲームモード
//■========================================================================■
	private bool IsGameModeNormal()
	{
		return gamemode == Consts.GameMode.NORMAL;
	}

	private bool IsGameModeEndless()
	{
		return gamemode == Consts.GameMode.ENDLESS;
	}

	/// <summary>
	/// The level reported to KPI: the mission number in normal mode, the endless level otherwise.
	/// </summary>
	private int GameLevel()
	{
		return IsGameModeNormal() ? missionNo + 1 : endlessLV;
	}

	private int GetHintId()
	{
		return Utility.Random0ToN(hints.Length);
	}

	/// <summary>
	/// One endless level opens for every cleared page of missions, up to the last level with a bonus rate.
	/// </summary>
	private int EndlessMaxLV()
	{
		int lv = storage.LoadClearStage() / Define.STAGE_COUNT;
		return Mathf.Min(lv, Define.ENDLESSBONUS_OFFSET.Length - 1);
	}

	private IEnumerator ChangeGameMode()
	{
		gamemode = IsGameModeNormal() ? Consts.GameMode.ENDLESS : Consts.GameMode.NORMAL;
		manageSound.PlaySwithing();
		if (IsGameModeEndless()) {
			endlessLV = EndlessMaxLV();
		}
		setMission(missionNo);
		UpdateTitle();
		RefreshRock();
		yield return new WaitForSeconds(0.3f);
		sequence = Consts.GameSequence.TITLE;
	}

//■========================================================================■
//■							キャラクター変更
//■========================================================================■
	private IEnumerator CharaChange()
	{
		manageSound.PlayPaperIN();
		characterSelect.Open(characters, storage);
		yield return new WaitForSeconds(0.3f);
		sequence = Consts.GameSequence.CHARACHANGEWAIT;
	}

	/// <summary>
	/// A tapped character opens its dialog, whose select hands it to the automaton; a cancel goes back
	/// to the title.
	/// </summary>
	private void UpdateCharaChange()
	{
		if (sequence != Consts.GameSequence.CHARACHANGEWAIT || characterDialog.IsShow()) {
			return;
		}
		int selected = characterSelect.selected;
		if (selected >= 0) {
			ShowCharacterUnlockDialog(selected, 0, 0, true);
		}
		if (characterSelect.canceled) {
			manageSound.PlayPaperOUT();
			sequence = Consts.GameSequence.TITLE;
		}
	}

//■========================================================================■
//■							入力
//■========================================================================■
	/// <summary>
	/// A tap is queued with its time; Update hands it to SetProcess when the game can take it.
	/// </summary>
	public void OnRelease(int taparea)
	{
		if (tapstack != null) {
			tapstack.Add(new TapInfo(taparea));
		}
	}

	/// <summary>
	/// Every button of every screen: a press only counts in the state of the screen it belongs to, and
	/// moves the sequence on to the case of Update that runs that screen's next step.
	/// </summary>
	public void OnRelease(Consts.ButtonCategory category, Consts.ButtonType type)
	{
		Debug.Log("OnRelease " + category + " " + type + " seq=" + sequence);
		switch (category) {
		case Consts.ButtonCategory.TITLE:
			if (sequence != Consts.GameSequence.TITLE || showTitleTutorial) {
				return;
			}
			switch (type) {
			case Consts.ButtonType.TITLE_PLAY:
				ShowBanner(false);
				sequence = IsGameModeNormal() ? Consts.GameSequence.STAGEIN : Consts.GameSequence.STAGEINFOIN;
				break;
			case Consts.ButtonType.TITLE_SHOP:
				if (IsUnlock(Consts.UnlockType.SHOP)) {
					sequence = Consts.GameSequence.SHOPIN;
				}
				break;
			case Consts.ButtonType.TITLE_CHARACTER:
				if (IsUnlock(Consts.UnlockType.CHARACHANGE)) {
					sequence = Consts.GameSequence.CHARACHANGEIN;
				}
				break;
			case Consts.ButtonType.TITLE_OPTION:
				oldsequence = sequence;
				sequence = Consts.GameSequence.OPTIONIN;
				break;
			case Consts.ButtonType.TITLE_LEADERBOARD:
				oldsequence = sequence;
				sequence = Consts.GameSequence.LEADERBOARD;
				break;
			case Consts.ButtonType.TITLE_STATUS:
				statusType = 1;
				sequence = Consts.GameSequence.GAMESHOWSTATUS_TITLE;
				break;
			}
			break;
		case Consts.ButtonCategory.TITLE_MODECHANGE:
			if (sequence == Consts.GameSequence.TITLE && !showTitleTutorial && IsUnlock(Consts.UnlockType.ENDLESS)) {
				sequence = Consts.GameSequence.CHANGEGAMEMODE;
			}
			break;
		case Consts.ButtonCategory.PURCHASE:
			if (type == Consts.ButtonType.PURCHASE && (sequence == Consts.GameSequence.TITLE || sequence == Consts.GameSequence.SHOPWAIT)) {
				oldsequence = sequence;
				sequence = Consts.GameSequence.PURCHASEIN;
			}
			break;
		case Consts.ButtonCategory.PURCHASE_INFORMATION:
			if (sequence == Consts.GameSequence.PURCHASEWAIT) {
				sequence = Consts.GameSequence.PURCHASEOUT;
			}
			break;
		case Consts.ButtonCategory.MISSION_SELECT:
			if (sequence == Consts.GameSequence.STAGEWAIT) {
				ShowBanner(true);
				sequence = Consts.GameSequence.STAGEOUT;
			}
			break;
		case Consts.ButtonCategory.PAGE:
			if (sequence == Consts.GameSequence.STAGEWAIT) {
				MovePage(type == Consts.ButtonType.PAGE_NEXT);
			}
			break;
		case Consts.ButtonCategory.MISSION_INFORMATION:
			if (sequence != Consts.GameSequence.STAGEINFOWAIT) {
				return;
			}
			switch (type) {
			case Consts.ButtonType.GAME_PLAY:
				untouchOnetimeItems.SetActive(true);
				sequence = Consts.GameSequence.STAGEINFOBUYONETIMEITEM;
				break;
			case Consts.ButtonType.CANCEL_SQUARE:
				sequence = Consts.GameSequence.STAGEINFOCANCEL;
				break;
			case Consts.ButtonType.STAGEINFO_HELP:
				PopupObject(Consts.PopupCategory.STAGEINFO).ShowHelp();
				break;
			case Consts.ButtonType.STAGEINFO_SHOP:
				if (IsUnlock(Consts.UnlockType.SHOP)) {
					isStageInfoOuted = true;
					sequence = Consts.GameSequence.STAGEINFOSHOPIN;
				}
				break;
			}
			break;
		case Consts.ButtonCategory.GAME:
			if (sequence == Consts.GameSequence.WAIT) {
				sequence = Consts.GameSequence.GAMEPAUSEIN;
			}
			break;
		case Consts.ButtonCategory.PAUSE:
			// the mission popup opens over the pause menu, and its close leads back to it
			if (sequence == Consts.GameSequence.MISSIONWAIT && type == Consts.ButtonType.CANCEL_SQUARE) {
				sequence = Consts.GameSequence.MISSIONOUT;
				return;
			}
			if (sequence != Consts.GameSequence.PAUSEMENU) {
				return;
			}
			switch (type) {
			case Consts.ButtonType.GAME_PLAY:
				sequence = Consts.GameSequence.GAMEPAUSEOUT;
				break;
			case Consts.ButtonType.GAME_TITLE:
			case Consts.ButtonType.GAME_RETRY:
				bool isTitle = type == Consts.ButtonType.GAME_TITLE;
				if (CanShowWorkExitDialog(true)) {
					ShowWorkExitDialog(isTitle);
				} else {
					oldsequence = sequence;
					sequence = isTitle ? Consts.GameSequence.GAMEEND : Consts.GameSequence.GAMERETRY;
				}
				break;
			case Consts.ButtonType.PAUSE_MISSION:
				showsPauseMenu = true;
				sequence = Consts.GameSequence.MISSIONIN;
				break;
			case Consts.ButtonType.PAUSE_OPTION:
				showsPauseMenu = true;
				oldsequence = sequence;
				sequence = Consts.GameSequence.OPTIONIN;
				break;
			}
			break;
		case Consts.ButtonCategory.RESULT:
			if (sequence != Consts.GameSequence.GAMERESULTWAIT) {
				return;
			}
			switch (type) {
			case Consts.ButtonType.GAME_TITLE:
			case Consts.ButtonType.GAME_TITLE2:
			case Consts.ButtonType.GAME_TAKARA:
				sequence = Consts.GameSequence.GAMEEND;
				break;
			case Consts.ButtonType.GAME_RETRY:
				sequence = Consts.GameSequence.GAMERETRY;
				break;
			case Consts.ButtonType.GAME_NEXT2:
			case Consts.ButtonType.GAME_CONTINUE:
				sequence = Consts.GameSequence.GAMENEXT;
				break;
			case Consts.ButtonType.GAME_NEXT_UNLOCK:
				sequence = Consts.GameSequence.GAMEENDSHOPIN;
				break;
			case Consts.ButtonType.STAGEINFO_HELP:
				ShowEveryplayDialog();
				break;
			case Consts.ButtonType.SHARE:
				sequence = Consts.GameSequence.SHAREPROCESS;
				break;
			case Consts.ButtonType.SHARE_TWITTER:
				sequence = Consts.GameSequence.SHAREPROCESSTW;
				break;
			case Consts.ButtonType.SHARE_FACEBOOK:
				sequence = Consts.GameSequence.SHAREPROCESSFB;
				break;
			case Consts.ButtonType.SHARE_EVERYPLAY:
				if (everyplayRecorder.RecordEnable) {
					sequence = Consts.GameSequence.SHAREPROCESSEP;
				}
				break;
			}
			break;
		case Consts.ButtonCategory.CONTINUE:
			if (sequence != Consts.GameSequence.RECHARGEWAIT) {
				return;
			}
			switch (type) {
			case Consts.ButtonType.CONTINUE_ORICHALCUM:
			case Consts.ButtonType.CONTINUE_NOTUSEMOVIE:
				sequence = Consts.GameSequence.RECHARGEOK;
				break;
			case Consts.ButtonType.CONTINUE_MOVIE:
				sequence = Consts.GameSequence.RECHARGEOK_MOVIE;
				break;
			case Consts.ButtonType.CONTINUE_CANCEL:
				sequence = Consts.GameSequence.RECHARGECANCEL;
				break;
			}
			break;
		case Consts.ButtonCategory.SHOP:
			if (sequence != Consts.GameSequence.SHOPWAIT) {
				return;
			}
			switch (type) {
			case Consts.ButtonType.SHOP_EXIT:
				ShowBanner(true);
				sequence = Consts.GameSequence.SHOPOUT;
				break;
			case Consts.ButtonType.SHOP_STATUS:
				statusType = 1;
				sequence = Consts.GameSequence.GAMESHOWSTATUS_SHOP;
				break;
			case Consts.ButtonType.SHOP_TRADEMAG:
				sequence = Consts.GameSequence.CHANGETRADEMAG;
				break;
			}
			break;
		case Consts.ButtonCategory.SHOP_TAB:
			if (sequence == Consts.GameSequence.SHOPWAIT) {
				sequence = Consts.GameSequence.SHOPMENU_POWERUP + (type - Consts.ButtonType.SHOPTAB_POWERUP);
			}
			break;
		case Consts.ButtonCategory.SHOP_STATUS_POWER:
		case Consts.ButtonCategory.SHOP_STATUS_BATTERY:
		case Consts.ButtonCategory.SHOP_STATUS_ALCHEMY:
			if (sequence == Consts.GameSequence.SHOPWAIT) {
				// Only the kit of the next rank can be bought: its type is the first of the five states
				// of its row, 96 + rank + row * 5.
				int row = category - Consts.ButtonCategory.SHOP_STATUS_POWER;
				int rank = (int)type - 96 - row * 5;
				if (rank == statusLVs[row]) {
					int p = (int)Consts.PopupCategory.PUK;
					managePopups[p].type = row;
					managePopups[p].rank = rank;
					managePopups[p].shop = shops[5 * row + rank];
					ButtonObject(Consts.ButtonCategory.SHOP_DIALOG, (int)Consts.CommonDialogBttonItem.OK).SetActive(true);
					ButtonObject(Consts.ButtonCategory.SHOP_DIALOG, (int)Consts.CommonDialogBttonItem.CANCEL).SetActive(true);
					sequence = Consts.GameSequence.PUKDIALOGIN;
				}
			}
			break;
		case Consts.ButtonCategory.SHOP_DIALOG:
			if (sequence == Consts.GameSequence.PUKDIALOGWAIT) {
				sequence = (type == Consts.ButtonType.PUK_OK) ? Consts.GameSequence.PUKDIALOGOK : Consts.GameSequence.PUKDIALOGCANCEL;
			}
			break;
		case Consts.ButtonCategory.OPTION_PAGE:
			// the how-to and the credit open over the options, and their closes lead back to them
			if (sequence == Consts.GameSequence.HOWTOWAIT && type == Consts.ButtonType.CANCEL_SQUARE) {
				sequence = Consts.GameSequence.HOWTOOUT;
				return;
			}
			if (sequence != Consts.GameSequence.OPTIONWAIT) {
				return;
			}
			switch (type) {
			case Consts.ButtonType.CANCEL_SQUARE:
				if (ViewObject(Consts.ViewCategory.CREDIT).activeSelf) {
					sequence = Consts.GameSequence.GAMESTOP;
					StartCoroutine(ShowPopup(Consts.PopupCategory.CREDIT, false));
				} else {
					sequence = Consts.GameSequence.OPTIONOUT;
				}
				break;
			case Consts.ButtonType.OPTION_HOWTO:
				sequence = Consts.GameSequence.HOWTOIN;
				break;
			case Consts.ButtonType.OPTION_CREDIT:
				StartCoroutine(ShowPopup(Consts.PopupCategory.CREDIT, true));
				break;
			case Consts.ButtonType.OPTION_PREV:
				UpdateOptionPage(-1);
				break;
			case Consts.ButtonType.OPTION_NEXT:
				UpdateOptionPage(1);
				break;
			}
			break;
		}
	}

//■========================================================================■
//■							ショップ
//■========================================================================■
	/// <summary>
	/// The equipment and gem-trade cells in their scroll views, and one purchase cell for each of the
	/// store's currency packs, in pack order.
	/// </summary>
	private void ShopInit()
	{
		List<Cell>[] lists = new List<Cell>[] { new List<Cell>(), new List<Cell>(), new List<Cell>() };
		foreach (Shop shop in shops) {
			switch (shop.type) {
			case Consts.ShopType.EQUIPMENT:
				lists[(int)Consts.ShopScrollType.EQUIP].Add(Cell.Instantiate(shopScrollViews[(int)Consts.ShopScrollType.EQUIP].gameObject, shop).GetComponent<Cell>());
				break;
			case Consts.ShopType.TRADE:
				lists[(int)Consts.ShopScrollType.TRADE].Add(Cell.Instantiate(shopScrollViews[(int)Consts.ShopScrollType.TRADE].gameObject, shop).GetComponent<Cell>());
				break;
			case Consts.ShopType.PURCHASE:
				if (lists[2].Count < StoreInfo.CurrencyPacks.Count) {
					lists[2].Add(Cell.Instantiate(ViewObject(Consts.ViewCategory.PURCHASE), shop).GetComponent<Cell>());
				}
				break;
			}
		}
		cellLists = new Cell[lists.Length][];
		for (int i = 0; i < lists.Length; i++) {
			cellLists[i] = lists[i].ToArray();
		}
		// trades and purchases are open from the start; equipment opens by level
		for (int i = 1; i < cellLists.Length; i++) {
			foreach (Cell cell in cellLists[i]) {
				cell.SetUnlock(true);
			}
		}
		UpdatePUKButtons();
	}

//■========================================================================■
//■							ストア
//■========================================================================■
	private void AttachStoreEvents()
	{
		StoreEvents.OnBillingSupported += OnBillingSupported;
		StoreEvents.OnBillingNotSupported += OnBillingNotSupported;
		StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
		if (!SoomlaStore.Initialized) {
			SoomlaStore.Initialize(new OrichalcumStoreAssets());
		}
	}

	private void DetachStoreEvents()
	{
		StoreEvents.OnBillingSupported -= OnBillingSupported;
		StoreEvents.OnBillingNotSupported -= OnBillingNotSupported;
		StoreEvents.OnMarketItemsRefreshFinished -= OnMarketItemsRefreshFinished;
		StoreEvents.OnMarketPurchase -= OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError -= OnUnexpectedStoreError;
	}

	private void OnBillingSupported()
	{
		billingSuported = true;
	}

	private void OnBillingNotSupported()
	{
		billingSuported = false;
	}

	private void OnMarketItemsRefreshFinished(List<MarketItem> items)
	{
		// each pack's cell shows the price the store gives for its product
		Cell[] purchases = cellLists[2];
		for (int i = 0; i < purchases.Length; i++) {
			string product_id = ((PurchaseWithMarket)StoreInfo.CurrencyPacks[i].PurchaseType).MarketItem.ProductId;
			purchases[i].priceLabel.text = items.Find(item => item.ProductId == product_id).MarketPriceAndCurrency;
		}
		refreshedPrice = true;
	}

	/// <summary>
	/// The receipt is kept until the server accepts it, so a purchase is never lost on the way.
	/// </summary>
	private void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
	{
		storage.SaveReceipt(extra["receipt"]);
		storage.MasterSave();
		purchaseSequence = PurchaseSequence.SUCCESS;
	}

	private void OnMarketPurchaseCancelled(PurchasableVirtualItem item)
	{
		purchaseSequence = PurchaseSequence.CANCEL;
	}

	private void OnUnexpectedStoreError(int errorCode)
	{
		Debug.Log("OnUnexpectedStoreError " + errorCode);
		purchaseSequence = PurchaseSequence.ERROR;
	}

	private void RefreshPurchasePrice()
	{
		SoomlaStore.RefreshMarketItemsDetails();
	}

	/// <summary>
	/// Buys a currency pack from the store and waits for its answer. Orichalcum comes only from the
	/// server once it has accepted the receipt; anything else tells the player nothing was paid.
	/// </summary>
	private IEnumerator BuyInAppPurchase(string itemId)
	{
		purchaseSequence = PurchaseSequence.PURCHASING;
		StoreInventory.BuyItem(itemId);
		while (purchaseSequence == PurchaseSequence.PURCHASING) {
			yield return null;
		}
		Network.VerifyResult result = Network.VerifyResult.Error;
		if (purchaseSequence == PurchaseSequence.SUCCESS) {
			yield return net.Verify(false, delegate(Network.VerifyResult r) {
				result = r;
			});
		}
		if (result == Network.VerifyResult.SuccessVerify) {
			manageSound.PlayRegi(0f);
			ShowInformationDialog(string.Empty, Utility.LocalizeText("PURCHASE-SUCCESS"));
		} else {
			ShowErrorDialog(string.Empty, Utility.LocalizeText("PURCHASE-UNPAID"));
		}
		purchaseSequence = PurchaseSequence.INIT;
	}
}
