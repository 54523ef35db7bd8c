/*
 * Keeps the title, stage-select, shop and in-game views in step with saved progress and the
 * current run, and drives the short sequence steps between them. Per-frame updaters refresh
 * badges, collision walls, fog, the battery alert, battery drain, the mission gauge and the stage
 * pages, reading persistent counters from storage, storageI and storageM. Mission lookups go
 * through getMission, which caches its result in currentMission, so the gauge, the clear check and
 * the stage-info popup all read the same record. Coroutines here mostly set sequence to GAMESTOP,
 * do their work and then leave the next sequence value for the main loop to act on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// GameManagerクラス
/// </summary>
public partial class GameManager : MonoBehaviour, IButtonConfig, IEventConfig {

//■========================================================================■
//■							各ビューの状態を更新
//■========================================================================■
	/// <summary>
	/// バッジ更新
	/// </summary>
	private void UpdateBadge()
	{
		// Title button 1 gets the badge while the shop has not been opened yet or new equipment
		// has been unlocked; MoveShop and ShopMenu clear those two sources. Button 2 follows the
		// character-change hint, and both mode-change buttons follow the endless hint.
		bool showBadge = (CheckShowShop(0) || isUnlockEquipment);
		bool showChara = CheckShowCharaChange(0);
		bool showEndless = CheckShowEndless(0);
		ButtonObject(Consts.ButtonCategory.TITLE, 1).badge = showBadge;
		ButtonObject(Consts.ButtonCategory.TITLE, 1).showBGAnim = showBadge;
		ButtonObject(Consts.ButtonCategory.TITLE, 2).badge = showChara;
		ButtonObject(Consts.ButtonCategory.TITLE, 2).showBGAnim = showChara;
		if (showBadge) {
			// Offsets are written only while a badge is shown; when hidden the previous position
			// is left as it was.
			ButtonObject(Consts.ButtonCategory.TITLE, 1).badgePosition = new Vector3(16f, 16f, 0f);
		}
		if (showChara) {
			ButtonObject(Consts.ButtonCategory.TITLE, 2).badgePosition = new Vector3(-16f, 16f, 0f);
		}
		ButtonObject(Consts.ButtonCategory.SHOP_TAB, 1).badge = isUnlockEquipment;
		if (isUnlockEquipment) {
			ButtonObject(Consts.ButtonCategory.SHOP_TAB, 1).badgePosition = new Vector3(-18f, 0f, 0f);
		}
		ButtonObject(Consts.ButtonCategory.TITLE_MODECHANGE, 0).badge = showEndless;
		ButtonObject(Consts.ButtonCategory.TITLE_MODECHANGE, 1).badge = showEndless;
		if (showEndless) {
			ButtonObject(Consts.ButtonCategory.TITLE_MODECHANGE, 0).badgePosition = new Vector3(32f, 9f, 0f);
			ButtonObject(Consts.ButtonCategory.TITLE_MODECHANGE, 1).badgePosition = new Vector3(-32f, 9f, 0f);
		}
		// The shop button keeps its background animation only while the shop tutorial flag is 1;
		// leaving the shop in MoveShop moves it to 2.
		ButtonObject(Consts.ButtonCategory.SHOP, 0).showBGAnim = (storageI.LoadTutorialShop() == 1);
	}
	/// <summary>
	/// はじめには能力解説を表示するか
	/// </summary>
	/// <returns></returns>
	private bool CheckShowFirst(int i)
	{
		// The CheckShow* helpers share one rule: the feature must be unlocked and its stored
		// "seen" counter must be at most i. With i = 0, a counter of 0 gives true and a counter of
		// 1 gives false, so raising the counter hides the hint.
		return (IsUnlock(Consts.UnlockType.FIRST) && storage.LoadShowFirst() <= i);
	}
	/// <summary>
	/// ショップ開放計算
	/// </summary>
	/// <param name="i"></param>
	/// <returns></returns>
	private bool CheckShowShop(int i)
	{
		return (IsUnlock(Consts.UnlockType.SHOP) && storage.LoadShowShop() <= i);
	}
	/// <summary>
	/// エンドレス開放計算
	/// </summary>
	/// <param name="i"></param>
	/// <returns></returns>
	private bool CheckShowEndless(int i)
	{
		return (IsUnlock(Consts.UnlockType.ENDLESS) && storage.LoadShowEndless() <= i);
	}
	/// <summary>
	/// ゲームモードを変更するかどうかの開放計算
	/// </summary>
	/// <param name="i"></param>
	/// <returns></returns>
	private bool CheckShowModeChange(int i)
	{
		// Unlike the other checks, this also requires the endless counter to have reached 2, so
		// the mode-change hint follows the endless hint.
		return (storage.LoadShowEndless() >= 2 && IsUnlock(Consts.UnlockType.ENDLESS) && storage.LoadShowModeChange() <= i);
	}
	/// <summary>
	/// キャラクター変更開放計算
	/// </summary>
	/// <returns></returns>
	private bool CheckShowCharaChange(int i)
	{
		return (IsUnlock(Consts.UnlockType.CHARACHANGE) && storage.LoadShowCharaChange() <= i);
	}
	/// <summary>
	/// ワンタイムアイテム開放計算
	/// </summary>
	/// <returns></returns>
	private bool CheckShowOnetime(int i)
	{
		// Reads the general item tutorial counter from storageI rather than a dedicated counter.
		return (IsUnlock(Consts.UnlockType.ONETIMEITEM) && storageI.LoadTutorial() <= i);
	}
	/// <summary>
	/// 壁の情報を更新
	/// </summary>
	private void UpdateWall()
	{
		// The Y range includes ROCK_MAX_Y_OFFSET extra rows, so collision walls exist for rocks
		// above or below the visible grid too.
		for (int x = 0; x < Define.ROCKCOL_MAX_X; x++) {
			for (int y = 0; y < Define.ROCKCOL_MAX_Y + Define.ROCK_MAX_Y_OFFSET; y++) {
				Wall c = collisionRocks[x, y];
                Rock r = rocks[x, y];
                // Each collision wall mirrors the rock in the same cell; SetActive is called only
                // when the state differs, to avoid touching the GameObject every frame.
                c.position = r.position;
                if (c.gameObject.activeSelf != r.isCollisionActive)
                {
                    c.gameObject.SetActive(r.isCollisionActive);
                }
			}
		}
		// The collider roots are moved to match their visual roots after the per-cell update, so
		// the local wall positions line up with the drawn rocks.
		ViewTransform(Consts.ViewCategory.BGCOLLIDER).position = ViewTransform(Consts.ViewCategory.TOUCH).position;
		ViewTransform(Consts.ViewCategory.COLLIDER_ROCK).position = ViewTransform(Consts.ViewCategory.ROCK).position;
	}
	/// <summary>
	/// フォグアルファ値を更新
	/// </summary>
	private void UpdateFogAlpha()
	{
		// The cast makes the division floating point: depthMeter 5 gives alpha 0.5, whereas
		// integer division would give 0.
		bgFog.SetAlpha((float)depthMeter / 10.0f);
	}
	/// <summary>
	/// バッテリー(赤ランプ)を更新
	/// </summary>
	private void UpdateBGAlert()
	{
		// The alert is left untouched after death, when the mission has no battery, or while the
		// battery is forced empty.
		if (isDeathState) {
			return;
		}
		if (!currentMission.battery) {
			return;
		}
		if (battery.isForceEmpty) {
			return ;
		}
        // During bonus time the lamp is coloured as if the charge were 100 instead of the real
        // count.
        bgAlert.SetColorByCurrent(usesBonusTime ? 100 : battery.count);
    }
//■========================================================================■
//■							背景作成計算
//■========================================================================■
	/// <summary>
	/// 背景を追加
	/// </summary>
	/// <param name="i"></param>
	private void AddBackGround(int i)
	{
		if (backgrounds[i] != null) {
			// Backgrounds are stacked downward by index: with height 640, index 2 sits at Y =
			// -1280.
			backgrounds[i].positionY = backgrounds[i].height * -i;
			backgrounds[i].type = CreateBGType();
		}
	}
	/// <summary>
	/// 背景タイプを計算
	/// </summary>
	/// <returns></returns>
	private Consts.BGType CreateBGType()
	{
		// The first three backgrounds created are always STONEWALL1; bgCounter is only incremented
		// here, so the random choice applies from the fourth call onward.
		if (bgCounter < 3) {
			bgCounter++;
			return Consts.BGType.STONEWALL1;
		}
		int t = -1;
		// The percent roll picks a band: below 40 gives type 0, 40 to 69 gives 1 plus
		// Random0ToN(6), 70 to 89 gives 7 plus Random0ToN(3), and 90 to 99 gives 10 plus
		// Random0ToN(4). The int is then cast straight to BGType.
		int r = Utility.RandomPer();
		if (r < 40) {
			t = 0;
		} else if (r < 70) {
			r = Utility.Random0ToN(6);
			t = 1 + r;
		} else if (r < 90) {
			r = Utility.Random0ToN(3);
			t = 7 + r;
		} else if (r < 100) {
			r = Utility.Random0ToN(4);
			t = 10 + r;
		}
		return (Consts.BGType)t;
	}
//■========================================================================■
//■							岩更新
//■========================================================================■
	/// <summary>
	/// 岩の回転を設定
	/// </summary>
	private void SetRockRotation()
	{
		// The anti-gravity and reverse switches choose one of four orientations, applied alike to
		// the collision root, fog, second touch layer and cut lines so that they all stay aligned
		// with each other.
		gameinfo.SwitchRotation(switchesAntiGrav, switchesReverse, countdownPanic > 0);
		Vector3 r;
		Vector3 p;
		float o = rootScale.offset;
		// Anti-gravity adds a 180 degree Z turn and shifts the layers by rootScale.offset; reverse
		// alone mirrors around Y with no shift. With both switches on only the Z turn is used.
		if (switchesReverse && switchesAntiGrav) {
			r = new Vector3(0f, 0f, 180f);
			p = new Vector3(0f, o, 0f);
		} else if (switchesReverse && !switchesAntiGrav) {
			r = new Vector3(0f, 180f, 0f);
			p = new Vector3(0f, 0f, 0f);
		} else if (!switchesReverse && switchesAntiGrav) {
			r = new Vector3(0f, 180f, 180f);
			p = new Vector3(0f, o, 0f);
		} else {
			r = new Vector3(0f, 0f, 0f);
			p = new Vector3(0f, 0f, 0f);
		}
		gameCollision.transform.localEulerAngles = r;
		bgFog.gameObject.transform.localEulerAngles = r;
		bgFog.gameObject.transform.localPosition = p;
		ViewTransform(Consts.ViewCategory.TOUCH2).localEulerAngles = r;
		ViewTransform(Consts.ViewCategory.TOUCH2).localPosition = p;
		for (int i = 0; i < cutlines.Length; i++) {
			// Each cut line also receives the reverse flag, not just the rotation vector.
			cutlines[i].Rotation(switchesReverse, r);
		}
	}
	/// <summary>
	/// Alertを表示し、アニメーション後に位置を戻す
	/// </summary>
	/// <param name="category"></param>
	private IEnumerator MoveAlert(Consts.ViewCategory category)
	{
		ViewObject(category).SetActive(true);
		if (category == Consts.ViewCategory.BURSTMAX) {
			// Reaching the burst-max alert arms preparesBurst as soon as the alert appears, before
			// its animation runs.
			preparesBurst = true;
		}
		StartCoroutine(manageAnim.AlertAnim(category, true));
		// The alert stays in for 1.2 s in total, then plays its out animation; the position is
		// reset only after the 0.21 s wait that follows.
		yield return new WaitForSeconds(0.2f);
		yield return new WaitForSeconds(1f);
		StartCoroutine(manageAnim.AlertAnim(category, false));
		yield return new WaitForSeconds(0.21f);
		ResetViewPosition(category);
	}
//■========================================================================■
//■							バッテリー更新・計算
//■========================================================================■
	/// <summary>
	/// バッテリーを更新する
	/// </summary>
	private void UpdateBattery()
	{
		// Drain stays off after BatteryInit until the tutorial reports UseBattery, and StopBattery
		// turns it off again and advances the tutorial.
		if (tutorial.UseBattery() && !canUseBattery) {
			canUseBattery = true;
		}
		if (tutorial.StopBattery()) {
			canUseBattery = false;
			tutorial.Next();
		}
		if (!currentMission.battery) {
			return;
		}
		if (!canUseBattery) {
			return;
		}
		// No drain in pause, how-to or option screens, or after the game has stopped, so menu time
		// does not cost charge; nor while a popup of the pause menu opens, stays or closes.
		if (showsPauseMenu) {
			return;
		}
		switch (sequence) {
			case Consts.GameSequence.GAMEPAUSEIN:
			case Consts.GameSequence.GAMEPAUSEOUT:
			case Consts.GameSequence.GAMEPAUSEWAIT:
			case Consts.GameSequence.PAUSEMENU:
			case Consts.GameSequence.HOWTOIN:
			case Consts.GameSequence.HOWTOOUT:
			case Consts.GameSequence.HOWTOWAIT:
			case Consts.GameSequence.OPTIONIN:
			case Consts.GameSequence.OPTIONOUT:
			case Consts.GameSequence.OPTIONWAIT:
			case Consts.GameSequence.GAMESTOPEND:
				return ;
		}
		// Pinch music has hysteresis: it starts once the battery is in pinch, and stops only after
		// at least PINCH_TIME seconds have passed and the battery is out of pinch. Bonus time
		// cancels it immediately.
		if (usesBonusTime) {
			usePinchBGM = false;
		} else if (usePinchBGM) {
			if (!battery.IsPinch() && pinchTime >= Define.PINCH_TIME) {
				usePinchBGM = false;
				pinchTime = 0f;
			}
		} else {
			if (battery.IsPinch() && !usesBonusTime) {
				usePinchBGM = true;
			}
		}
		// The BGM pitch is set every frame from the flag, so it follows the hysteresis state.
		manageSound.PitchBGM(usePinchBGM);
		if (usePinchBGM) {
			pinchTime += Time.deltaTime;
		}

		// Charge is taken in discrete ticks rather than per frame: delayTime accumulates until it
		// reaches automata.mileage plus GetEcological(). For example, mileage 1.0 and ecological
		// 0.5 give one Consume every 1.5 s.
		delayTime += Time.deltaTime;
		// The amount per tick comes from the current depth level, scaled by the pinch multiplier
		// or the normal multiplier.
		float offsetNum = Define.DEPTH_OFFSET_CONSUME[depthLV];
		if (battery.IsPinch() && !usesBonusTime) {
			offsetNum *= Define.BATTERY_OFFSET_ISPINCH;
		} else {
			offsetNum *= Define.BATTERY_OFFSET;
		}
		if (Define.DEBUG_ENDLESS_BATTERY) {
			offsetNum = 0f;
		}
		// A special rock zeroes the amount, but the tick timer still resets, so drain resumes on a
		// normal schedule afterwards.
		if (usesSpecialRock) {
			offsetNum = 0f;
		}
		if (delayTime >= automata.mileage + GetEcological()) {
			battery.Consume(offsetNum);
			delayTime = 0f;
		}
		// Running out of charge is fatal only outside special-rock and bonus time; isDeathState
		// also stops UpdateBGAlert from updating the lamp.
		if (battery.IsExhausted() && !usesSpecialRock && !usesBonusTime) {
			message.SetMessage(Consts.MessType.DIED);
			isDeathState = true;
			StartCoroutine(GameFinish(false));
			KPI.Death(gamemode, KPI.DeathSubEvent.Died, GameLevel());
		}
	}
	/// <summary>
	/// バッテリー初期化
	/// </summary>
	private void BatteryInit()
	{
		// Turning the drain off here makes UpdateBattery wait for the tutorial signal again before
		// charge starts dropping.
		canUseBattery = false;
		battery.isBonusTime = false;
		battery.isForceEmpty = false;
		// The maximum is set before ChargeFull so that the refill uses the current capacity.
		battery.SetBatteryMax(GetBatteryMax());
		battery.ChargeFull();
	}
//■========================================================================■
//■							ミッション更新・計算
//■========================================================================■
	/// <summary>
	/// ミッションを更新する
	/// </summary>
	private void UpdateMission()
	{
		// The gauge is fed only while the bottom info panel is visible.
		if (ViewObject(Consts.ViewCategory.FIXED_INFO_BOTTOM).activeSelf) {
			gaugeMission.Current(GetMissionParam(missionNo));
		}
	}
//■========================================================================■
//■							ステージ選択更新・移動
//■========================================================================■
	/// <summary>
	/// ステージセルを更新し、表示状態を更新する
	/// </summary>
	private void UpdateStageSelect()
	{
		if (showTitleTutorial) {
			return;
		}
		if (!finishStageLoad) {
			return;
		}
		// The cleared-mission count bounds which cells are playable: a cell at level L is playable
		// when L is at most missionSize and below missionMax.
		int missionSize = storage.LoadMissionSize();
		for (int i = 0; i < stagecellLists.Length; i++) {
			if (storage.LoadUnlockGate(i)) {
				for (int j = 0; j < stagecellLists[i].stageLength; j++) {
					int level = stagecellLists[i].level(j);
					bool playable = (level <= missionSize && level < missionMax);
					// While a next-mission notice is still pending (not -1), tapping a cell does
					// not start a stage; CheckInformation(1) clears it back to -1.
					int nextMission = storage.LoadNextMission();
					int rate = storageM.LoadRate(level);
					stagecellLists[i].UpdateStageSelect(j, playable, rate);
					bool selected = stagecellLists[i].isSelected(j);
					if (sequence == Consts.GameSequence.STAGEWAIT) {
						if (nextMission == -1 && selected) {
							// setMission must run before STAGEINFOIN so that the stage-info popup
							// is filled with this mission's text.
							setMission(level);
							sequence = Consts.GameSequence.STAGEINFOIN;
						}
					}
					// checkCenterOn makes the first unlocked cell trigger one SetCenterOn; the
					// flag is never reset in this code.
					if (!checkCenterOn) {
						SetCenterOn();
						checkCenterOn = true;
					}
				}
			} else {
				if (stagecellLists[i].isGateSelected()) {
					// A locked gate is opened right away when GetGateLockReason returns 0. Any other
					// value is the reason passed to the gate dialog.
					int reason = GetGateLockReason(i);
					if (reason == 0) {
						StartCoroutine(UnlockGate(i));
					} else {
						ShowGateDialog(i, reason);
					}
				}
			}
		}
		if (sequence == Consts.GameSequence.STAGEWAIT) {
			// In STAGEWAIT, tapping a page light jumps to that page.
			for (int i = 0; i < pagelights.Length; i++) {
				if (pagelights[i].isSelected) {
					MovePage(i);
				}
			}
		}
	}
	/// <summary>
	/// ページを移動
	/// </summary>
	/// <param name="i"></param>
	private void MovePage(int i)
	{
		// The page is saved first because SetCenterOn reads the saved page back.
		storage.SaveLastPage(i);
		SetCenterOn();
	}
	/// <summary>
	/// ページを移動
	/// </summary>
	/// <param name="isNext"></param>
	private void MovePage(bool isNext)
	{
		int page = storage.LoadLastPage() + (isNext ? 1 : -1);
		// Out-of-range steps are ignored silently; the page sound plays only when the page really
		// changes.
		if (page < 0 || page >= pagelights.Length) {
			return;
		}
		manageSound.PlayPaperIN();
		MovePage(page);
	}
	/// <summary>
	/// ページライト初期化
	/// </summary>
	private void StageInit()
	{
		stageCenterOnChilden.onCenter = OnStageCellCenter;
		int n = pagelights.Length;
		float sw = 8f;
		for (int i = 0; i < n; i++) {
			// Lights are spaced 8 units apart and centred on 0. With n = 4 they sit at -12, -4, 4,
			// 12; with n = 3 at -8, 0, 8. The half-step shift is applied only for even counts.
			pagelights[i].positionX = (sw * (i - n / 2) + ((n % 2 != 0) ? 0 : (sw / 2f)));
		}
	}
	/// <summary>
	/// ページ中央を設定
	/// </summary>
	private void SetCenterOn()
	{
		int lastPage = stagecellLists.Length - 1;
		int page = storage.LoadLastPage();
		// A saved page past the end is clamped and written back. With no stage lists lastPage is
		// -1, the page becomes -1, and centering is skipped.
		if (lastPage < page) {
			page = lastPage;
			storage.SaveLastPage(lastPage);
		}
		if (page >= 0) {
			stageCenterOnChilden.CenterOn(stagecellLists[page].transform);
			UpdatePageLight();
			UpdatePageButton();
		}
	}
	/// <summary>
	/// Callback from the centering component whenever a cell reaches the centre; the page is saved
	/// only in STAGEWAIT, so centering in other sequences leaves the saved page unchanged.
	/// </summary>
	public void OnStageCellCenter(GameObject obj)
	{
		StageCell cell = obj.GetComponent<StageCell>();
		if (cell == null) {
			return;
		}
		if (sequence == Consts.GameSequence.STAGEWAIT) {
			storage.SaveLastPage(cell.page);
			UpdatePageLight();
			UpdatePageButton();
		}
	}
	/// <summary>
	/// ページライト更新
	/// </summary>
	private void UpdatePageLight()
	{
		if (pagelights == null) {
			return;
		}
		int page = storage.LoadLastPage();
		// Exactly one light is lit: the one whose index equals the saved page.
		for (int n = pagelights.Length, i = 0; i < n; i++) {
			pagelights[i].SetLight(page == i);
		}
	}
	/// <summary>
	/// ページ送り更新
	/// </summary>
	private void UpdatePageButton()
	{
		if (stagecellLists == null) {
			return;
		}
		int page = storage.LoadLastPage();
		int lastPage = stagecellLists.Length - 1;
		int c = (int)Consts.ButtonCategory.PAGE;
		// The previous and next buttons are hidden at the first and last page respectively.
		ButtonObject(c, (int)Consts.PageButtonItem.PREV).SetActive((page > 0));
		ButtonObject(c, (int)Consts.PageButtonItem.NEXT).SetActive((page < lastPage));
	}
	/// <summary>
	/// ステージページを更新する
	/// </summary>
	private void UpdateStageCell()
	{
		// Runs only when the finished mission is the last on its page: (missionNo + 1) is a
		// multiple of STAGE_COUNT. If STAGE_COUNT were 10, mission 9 qualifies.
		if ((missionNo + 1) % Define.STAGE_COUNT == 0) {
			PopupObject(Consts.PopupCategory.STAGE).SetNextLastPage();
			int nextPage = storage.LoadLastPage() + 1;
			// The advance is bounded by the number of mission pages; in normal mode the new page
			// is also stored as the pending next-mission notice.
			if (nextPage < missions.Length) {
				storage.SaveLastPage(nextPage);
				if (IsGameModeNormal()) {
					storage.SaveNextMission(nextPage);
				}
				UpdatePageLight();
				UpdatePageButton();
			}
		}
	}
//■========================================================================■
//■							ステージ情報ポップアップ
//■========================================================================■
	/// <summary>
	/// ステージ情報のポップアップ完了後の処理
	/// </summary>
	/// <param name="mode"></param>
	private IEnumerator StageInfoProgress(int mode)
	{
		// GAMESTOP is set first; any mode other than 0 or 1 leaves the sequence at GAMESTOP.
		sequence = Consts.GameSequence.GAMESTOP;
		switch (mode) {
			case 0:
				manageSound.PlayReturned();
				sequence = Consts.GameSequence.STAGEINFOOUT;
				break;
			case 1:
				sequence = Consts.GameSequence.STAGEINFOSTART;
				break;
		}
		// A zero-second wait still suspends the coroutine until a later frame.
		yield return new WaitForSeconds(0f);
	}
	/// <summary>
	/// ステージを開始する
	/// </summary>
	/// <returns></returns>
	private IEnumerator StageStart()
	{
		startsMission = true;
		// The game starts only after StageInfoOut's 0.5 s close has finished.
		yield return StartCoroutine(StageInfoOut());
		sequence = Consts.GameSequence.GAMESTART;
	}
	/// <summary>
	/// ステージ情報ポップアップを閉じる支持を出す
	/// </summary>
	/// <returns></returns>
	private IEnumerator StageInfoOut()
	{
		// The stage list popup is only open in normal mode, so only then is it closed together
		// with the info popup.
		if (IsGameModeNormal()) {
			StartCoroutine(ShowPopup(Consts.PopupCategory.STAGE, false));
		}
		StartCoroutine(ShowPopup(Consts.PopupCategory.STAGEINFO, false));
		yield return new WaitForSeconds(0.5f);
	}
//■========================================================================■
//■							ステージ情報ポップアップ前処理
//■========================================================================■
	/// <summary>
	/// ワンタイムアイテムを購入する
	/// </summary>
	/// <returns></returns>
	private IEnumerator StageInfoBuyOnetimeItem()
	{
		List<Network.VirtualCurrencyItem> virtualItems = new List<Network.VirtualCurrencyItem>();
		for (int i = 0; i < onetimeItems.Length; i++) {
			OnetimeItem item = onetimeItems[i];
			// Only selected items for which storageI.UsedOnetimeItem returns true are charged.
			if (item.IsSelected() && storageI.UsedOnetimeItem(item.GetOnetimeName())) {
				virtualItems.Add(item.GetVirtualCurrencyItem());
			}
		}
		if (virtualItems.Count > 0)
		{
			if (Define.DEBUG_IGNORE_ONETIMEITEM_CONSUME)
			{
				sequence = Consts.GameSequence.STAGEINFOOK;
				yield break;			
			}

			Coroutine loading = ShowPopupLoading();
			int use_num = Network.CalcVirtualCurrency(virtualItems, 1);
			// If the summed orichalcum cost exceeds the stored amount, the purchase prompt is
			// shown and the sequence returns to STAGEINFOWAIT without calling the network.
			if (use_num > storage.LoadGem(Consts.RockType.ORICHALCUM)) {
				ShowOrichalcumBuyPrompt();
				sequence = Consts.GameSequence.STAGEINFOWAIT;
				HidePopupLoading(loading);
				untouchOnetimeItems.SetActive(false);
				KPI.PurchasePromptOneTimeItem(gamemode, GameLevel());
			} else {
				// The coroutine waits for the server call; the callback sets STAGEINFOOK only on
				// SUCCESS and logs every selected item. Any other result returns to STAGEINFOWAIT.
				yield return net.UseOrichalcum(virtualItems, 1, result => {
					if (result == Network.UseOrichalcumResult.SUCCESS) {
						sequence = Consts.GameSequence.STAGEINFOOK;
						foreach (OnetimeItem a in onetimeItems) {
							if (a.IsSelected()) {
								KPI.OrichalcumOneTimeItem(a.GetNameEn());
								KPI.UsedOrichalcum(KPI.UsedOrichalcumType.OnetimeItem, a.GetNameEn(), Network.CalcVirtualCurrency(new [] {a.GetVirtualCurrencyItem()}, 1));
							}
						}
					}
					else sequence = Consts.GameSequence.STAGEINFOWAIT;
				});
				HidePopupLoading(loading);
				
			}
		} else {
			// Nothing to buy, so the stage can start at once.
			sequence = Consts.GameSequence.STAGEINFOOK;
		}
	}
//■========================================================================■
//■							ミッション計算
//■========================================================================■
	/// <summary>
	/// ミッションを設定する
	/// </summary>
	/// <param name="number"></param>
	private void setMission(int number)
	{
		// Run flags and the mission gauge are reset for every call, including mission -99, before
		// the bounds checks.
		usesBonusTime = false;
		showsTutorial = false;
		missionNo = number;
		gaugeMission.ResetGauge();
		// GetMissionMaxValue reads getMission, so missionNo must be assigned before this line.
		gaugeMission.SetGaugeMax(GetMissionMaxValue(missionNo));
		if (missionNo != -99 && IsGameModeNormal()) {
			if (missionMax > missionNo) {
				MissionStageData mission = getMission();
				string exp = mission.explain;
				string flv = mission.flavor;
				string lev = Utility.LocalizeText(Define.GAMEMODE_EXPLAIN[0][2]);
				if (IsGameModeNormal()) {
					lev = string.Format(lev, missionNo + 1);
				} else {
					exp = string.Format(Utility.LocalizeText("ENDLESS-MESSAGE"), missionNo + 1);
				}
				SetLabel(Consts.LabelCategory.GAME_MISSIONTYPE, Utility.LocalizeText(GetMissionTypeLang(mission.type)));
				PopupObject(Consts.PopupCategory.STAGEINFO).SetExplain(exp);
				PopupObject(Consts.PopupCategory.STAGEINFO).SetFlavor(flv);
				PopupObject(Consts.PopupCategory.STAGEINFO).SetLevel(lev);
				gaugeScoreRate.ResetGauge();
				gaugeScoreRate.SetGaugeMax(mission.rateMAX);
				gaugeMission.SetMissionColor(mission.type);
				if (!Define.DEBUG_EASYMISSION) {
					showAnnounce = false;
					// Tutorials and announcements are considered only on the first play of a
					// mission (stored score 0 or less) or when the tutorial flag is on.
					bool isFirstPlay = (storageM.LoadScoreN(missionNo) <= 0);
					if (isFirstPlay || storage.LoadTutorial() || Define.DEBUG_SHOW_TUTORIAL) {
						showsTutorial = mission.tutorial;
						showAnnounce = (showsTutorial || mission.announce);
						if (showsTutorial && !showTitleTutorial) {
							tutorial.SetExplain(missionNo, 0);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// ミッションを取得
	/// </summary>
	/// <returns></returns>
	private MissionStageData getMission()
	{
		// Both modes cache the result in currentMission so repeated per-frame calls avoid the
		// search.
		if (missions == null) {
			return new MissionStageData(0);
		}
		int m = (IsGameModeNormal()) ? missionNo : endlessLV;
		if (IsGameModeEndless()) {
			// Endless missions are marked by stage -100 and keyed by id; a new record is built
			// only when the level changes.
			if (currentMission.stage != -100 || currentMission.id != m) {
				Debug.Log("getMission" + m);
				currentMission = new MissionStageData(0);
				currentMission.SetEndless(m);
			}
			return currentMission;
		} else {
			// Stages are 1-based: missionNo 4 matches stage 5.
			if (currentMission.stage == m + 1) {
				return currentMission;
			}
			// The cache is reset before searching, so a stage that is not found leaves a default
			// record in currentMission as well as being returned as one.
			currentMission = new MissionStageData(0);
			for (int i = 0; i < missions.Length; i++) {
				for (int j = 0; j < missions[i].Length; j++) {
					if (missions[i][j].stage == m + 1) {
						currentMission = missions[i][j];
						return currentMission;
					}
				}
			}
		} 
		return new MissionStageData(0);
	}
	/// <summary>
	/// ミッションタイプに対応した名前を取得
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	private string GetMissionTypeName(Consts.MissionType type)
	{
		// Builds a localisation key from the enum name, such as "infoMISSION-RUBY".
		return "infoMISSION-" + type.ToString();
	}
	private string GetMissionTypeLang(Consts.MissionType type)
	{
		return "MISSION-INFO-" + type.ToString();
	}
	/// <summary>
	/// ミッション達成を計算
	/// </summary>
	/// <returns></returns>
	private bool CheckMission()
	{
		// Only normal-mode missions in range can be cleared, and never after death.
		if (missionNo == -99 || gamemode != Consts.GameMode.NORMAL) {
			return false;
		}
		if (missionMax <= missionNo) {
			return false;
		}
		if (isDeathState) {
			return false;
		}
		bool ret = false;
		lock (this) {
			int param = GetMissionParam(missionNo);
			int max = GetMissionMaxValue(missionNo);
			ret = (param >= max);
			if (Define.DEBUG_EASYMISSION) {
				ret = (breakCounter > 0);
			}
			if (ret) {
				// -99 marks "not yet read", so the previous best is captured once, before this
				// clear overwrites it.
				if (oldHighScore == -99) {
					oldHighScore = storageM.LoadScoreN(missionNo);
				}
				storage.SaveMission(missionNo, ret);
				long score = GetFinalScore();
				long r = getMission().rateMAX;
				// Every successful check saves the clear flag and the current final score with the
				// mission's rateMAX.
				storageM.SaveScoreN(missionNo, score, r);
			}
		}
		return ret;
	}
	/// <summary>
	/// ミッションの数値を所得
	/// </summary>
	/// <param name="mission"></param>
	/// <returns></returns>
	private int GetMissionParam(int mission)
	{
		// Out of range returns 1, matching GetMissionMaxValue, so the gauge reads full.
		if (missionMax <= missionNo) {
			return 1;
		}
		int parameter = 0;
		Consts.MissionType type = getMission().type;
		switch (type) {
			case Consts.MissionType.BREAKCOUNT:
				parameter = breakCounter;
				break;
			case Consts.MissionType.DEPTHLV:
				parameter = depthMeter;
				break;
			case Consts.MissionType.BURST:
				parameter = burstCount;
				break;
			case Consts.MissionType.DOLLAR:
				parameter = (int)GetFinalScore();
				break;
			case Consts.MissionType.ALLGEM:
				// ALLGEM sums every gem type from RUBY to ORICHALCUM inclusive, mapping each
				// through GetGemNumber into the gems array.
				for (int i = (int)Consts.RockType.RUBY; i <= (int)Consts.RockType.ORICHALCUM; i++) {
					parameter += gems[Utility.GetGemNumber((Consts.RockType)i)];
				}
				break;
			case Consts.MissionType.METER:
				parameter = GetDepthINT();
				break;
			case Consts.MissionType.RUBY:
			case Consts.MissionType.EMERALD:
			case Consts.MissionType.SAPPHIRE:
			case Consts.MissionType.DIAMOND:
			case Consts.MissionType.TOPAZ:
			case Consts.MissionType.GARNET:
			case Consts.MissionType.ALEXANDRITE:
			case Consts.MissionType.ORICHALCUM: {
				int gemNum = Utility.GemNum(type);
				// The gem is found by adding the mission type's gem offset to RUBY, then read from
				// the gems array like ALLGEM.
				Consts.RockType gem = Consts.RockType.RUBY + gemNum;
				parameter = gems[Utility.GetGemNumber(gem)];
				break;
			}
		}
		return parameter;
	}
	/// <summary>
	/// ミッションの最大値を所得
	/// </summary>
	/// <param name="mission"></param>
	/// <returns></returns>
	private int GetMissionMaxValue(int mission)
	{
		if (mission == -99) {
			return 1;
		}
		if (missionMax <= mission) {
			return 1;
		}
		MissionStageData d = getMission();
		if (d.type == Consts.MissionType.DEPTHLV) {
			// For depth missions maxvalue is a 1-based level turned into a counter through the
			// table: maxvalue 3 reads index 2 of the USE_COUNTER row.
			return Define.DEPTH_CHECKCOUNTER[Define.USE_COUNTER][d.maxvalue - 1];
		}
		return d.maxvalue;
	}
//■========================================================================■
//■							お知らせ計算
//■========================================================================■
	/// <summary>
	/// お知らせを表示するかどうかの計算を行う
	/// </summary>
	/// <param name="type"></param>
	private void CheckInformation(int type)
	{
		switch (type) {
			case 1: {
				// Type 1 turns a pending next-mission marker into showNextMission and clears it,
				// which lets stage cells be selected again.
				int nm = storage.LoadNextMission();
				if (nm != -1 && IsGameModeNormal()) {
					showNextMission = true;
					storage.SaveNextMission(-1);
				}
				break;
			}
			case 2: {
				int clearStage = storage.LoadClearStage();
				int missionSize = storage.LoadMissionSize();
				// Type 2 acts only when the cleared-mission count has grown past what was last
				// recorded.
				if (clearStage >= missionSize) {
					return;
				}
				// The new count is saved before the unlock search, so each count is handled once
				// even when no dialog appears.
				storage.SaveClearStage(missionSize);
				bool isShow = false;
				foreach (Unlock unlock in unlocks) {
					// Only the first unlock whose level equals the new count is shown; it also
					// raises the saved endless level to EndlessMaxLV().
					if (unlock.lv == missionSize) {
						string title = Utility.LocalizeText("DIALOG-INFORMATION-TITLE");
						ShowInformationDialog(title, unlock.message);
						isShow = true;
						storage.SaveEndlessLV(EndlessMaxLV());
						break;
					}
				}
				if (isShow) {
					sequence = Consts.GameSequence.INFORMATIONIN;
				}
				break;
			}
		}
	}
	private IEnumerator CloseInformationDialog()
	{
		sequence = Consts.GameSequence.GAMESTOP;
		manageSound.PlayOK();
		sequence = Consts.GameSequence.INFORMATIONOUT;
		yield return new WaitForSeconds(0f);
	}
//■========================================================================■
//■							ミッション報酬
//■========================================================================■
	/// <summary>
	/// ミッション報酬進行
	/// </summary>
	/// <returns></returns>
	private IEnumerator MissionBonus()
	{
		sequence = Consts.GameSequence.MISSIONWAIT;
		yield return new WaitForSeconds(0f);
	}
//■========================================================================■
//■							ショップ
//■========================================================================■
	/// <summary>
	/// ショップに移動
	/// </summary>
	/// <param name="isInside"></param>
	private IEnumerator MoveShop(bool isInside)
	{
		// The first visit hides the speech bubble and raises the shop counter to 1, which ends
		// CheckShowShop(0) and the title badge.
		if (storage.LoadShowShop() == 0) {
			shopFukidashi.SetActive(false);
			storage.SaveShowShop(1);
		} else {
			shopFukidashi.SetActive(true);
		}
		manageSound.PlayBell();
		if (isInside) {
			manageSound.PlayShop();
			// The return value is ignored; the call is made for its side effect of marking newly
			// unlocked equipment cells.
			CheckEquipmentUnlock();
			ViewObject(Consts.ViewCategory.ARROWUPGRADE).SetActive(false);
			shopLabelMessage.text = Utility.LocalizeText(Define.CLERK_EXPLAINS[(int)Consts.TitleClerkSpecial.WELCOME_SHOP]);
			ViewObject(Consts.ViewCategory.SHOP).SetActive(true);
			StartCoroutine(manageAnim.game.OUT());
			StartCoroutine(manageAnim.shop.IN());
			// The title and touch views are turned off only after the 0.6 s switch animation.
			yield return new WaitForSeconds(0.6f);
			ViewObject(Consts.ViewCategory.TITLE).SetActive(false);
			ViewObject(Consts.ViewCategory.TOUCH).SetActive(false);
			sequence = Consts.GameSequence.SHOPWAIT;
		} else {
			// Leaving the shop moves the shop tutorial from 1 to 2, which stops the shop button
			// animation in UpdateBadge.
			if (storageI.LoadTutorialShop() == 1) {
				storageI.SaveTutorialShop(2);
			}
			manageSound.PlayTitle();
			// Returning to the title refills the battery with a capacity that may have changed
			// after purchases.
			BatteryInit();
			ViewObject(Consts.ViewCategory.ARROWUPGRADE).SetActive(false);
			shopLabelMessage.text = Utility.LocalizeText(Define.CLERK_EXPLAINS[(int)Consts.TitleClerkSpecial.WELCOME_TITLE]);
			ViewObject(Consts.ViewCategory.TITLE).SetActive(true);
			ViewObject(Consts.ViewCategory.TOUCH).SetActive(true);
			StartCoroutine(manageAnim.game.IN());
			StartCoroutine(manageAnim.shop.OUT());
			yield return new WaitForSeconds(0.6f);
			ViewObject(Consts.ViewCategory.SHOP).SetActive(false);
			ViewObject(Consts.ViewCategory.ITEMLIST_AUTOMATA).SetActive(false);
			ViewObject(Consts.ViewCategory.ITEMLIST_ACCESSORY).SetActive(false);
			sequence = Consts.GameSequence.TITLE;
			isStageInfoOuted = false;
		}
		ButtonObject((int)Consts.ButtonCategory.SHOP_DIALOG, (int)Consts.CommonDialogBttonItem.OK).SetActive(false);
		ButtonObject((int)Consts.ButtonCategory.SHOP_DIALOG, (int)Consts.CommonDialogBttonItem.CANCEL).SetActive(false);
		yield return new WaitForSeconds(0.5f);
	}
	/// <summary>
	/// 装備アンロックを計算&表示
	/// </summary>
	/// <returns></returns>
	private bool CheckEquipmentUnlock()
	{
		int count = 0;
		lock (this) {
			int version = storage.LoadUnlockItem();
			for (int i = 0; i < cellLists[(int)Consts.ShopScrollType.EQUIP].Length; i++) {
				// Cells whose data version is newer than the stored unlock version are not
				// considered yet; cells already unlocked are skipped.
				if (cellLists[(int)Consts.ShopScrollType.EQUIP][i].shopdata.version > version) {
					continue;
				}
				if (cellLists[(int)Consts.ShopScrollType.EQUIP][i].IsUnlock) {
					continue;
				}
				int lv = cellLists[(int)Consts.ShopScrollType.EQUIP][i].shopdata.lv;
				if (IsUnlock(lv)) {
					// The level-12 entry stays locked while the endless hint is still pending.
					if (lv == 12 && CheckShowEndless(0)) {
						continue;
					}
					cellLists[(int)Consts.ShopScrollType.EQUIP][i].SetUnlock(true);
					count++;
				}
			}
		}
		return (count > 0);
	}
	/// <summary>
	/// ショップメニュー
	/// </summary>
	/// <param name="mode"></param>
	/// <returns></returns>
	private IEnumerator ShopMenu(int mode)
	{
		Debug.Log("ShopMenu");
		lock (this) {
			sequence = Consts.GameSequence.GAMESTOP;
			bool activePower = false;
			bool activeEquip = false;
			bool activeTrade = false;
			bool activePurchase = false;
			switch (mode) {
				case 0:
					activePower = true;
					activeEquip = false;
					activeTrade = false;
					activePurchase = false;
					break;
				case 1:
					activePower = false;
					activeEquip = true;
					activeTrade = false;
					activePurchase = false;
					break;
				case 2:
					activePower = false;
					activeEquip = false;
					activeTrade = true;
					activePurchase = false;
					break;
				case 3:
					activePower = false;
					activeEquip = false;
					activeTrade = false;
					activePurchase = true;
					break;
			}
			// Opening the equipment tab clears isUnlockEquipment, which removes the equipment
			// badges on the next UpdateBadge.
			if (mode == 1 && isUnlockEquipment) {
				isUnlockEquipment = false;
			}
			manageSound.PlayPaperIN();
			ViewObject(Consts.ViewCategory.MENU_POWERUP).SetActive(activePower);
			ViewObject(Consts.ViewCategory.MENU_EQUIP).SetActive(activeEquip);
			ViewObject(Consts.ViewCategory.SCROLL_EQUIPMENT).SetActive(activeEquip);
			ViewObject(Consts.ViewCategory.MENU_TRADE).SetActive(activeTrade);
			ViewObject(Consts.ViewCategory.SCROLL_GEMTRADE).SetActive(activeTrade);
			ViewObject(Consts.ViewCategory.SHOPTRADEMAG).SetActive(activeTrade);
			// Modes 0 to 3 pick clerk texts 2 to 5. Any other mode hides every tab and keeps the
			// current text.
			int type = (activePower) ? 2 :
				(activeEquip) ? 3 :
					(activeTrade) ? 4 :
						(activePurchase) ? 5 : -1;
			if (type >= 0) {
				shopLabelMessage.text = Utility.LocalizeText(Define.CLERK_EXPLAINS[type]);
			}
			sequence = Consts.GameSequence.SHOPWAIT;
			yield return new WaitForSeconds(0.1f);
		}
	}
	/// <summary>
	/// PUKダイアログの進行具合
	/// </summary>
	/// <param name="mode"></param>
	/// <returns></returns>
	private IEnumerator PUKDialogProcess(int mode)
	{
		sequence = Consts.GameSequence.GAMESTOP;
		switch (mode) {
			case 0:
				manageSound.PlayReturned();
				sequence = Consts.GameSequence.PUKDIALOGOUT;
				break;
			case 1:
				bool isPurchased = false;
				int p = (int)Consts.PopupCategory.PUK;
				Consts.PowerUpType ptype = (Consts.PowerUpType)managePopups[p].type;
				int rank = managePopups[p].rank;
				// A purchase goes ahead only when the popup's rank equals the rank stored for that
				// type, the shop entry is not EMPTY, and the gem count covers the price.
				if (rank == storage.LoadPowerUpKitRank(ptype)) {
					Shop shop = managePopups[p].shop;
					ShopItem item = shop.item;
					if (shop.type != Consts.ShopType.EMPTY) {
						Consts.RockType gem = item.gemcount1.rtype;
						int price = item.gemcount1.count;
						int gemcount = storage.LoadGem(gem);
						if (gemcount >= price) {
							if (price > 0) {
								// The gem count is saved with -price; a price of 0 skips this
								// call.
								storage.SaveGem(gem, -price);
							}
							storage.SavePowerUpKit(ptype, rank);
							isPurchased = true;
							CheckCharacterUnlock(false);
							KPI.ShopStatus((Consts.PowerUpType)ptype, rank);
						}
					}
				}
				// Storage is saved whether or not the purchase succeeded.
				storage.MasterSave();
				if (isPurchased) {
					manageSound.PlayRegi(0f);
					UpdatePUKButtons();
					sequence = Consts.GameSequence.PUKDIALOGOUT;
				} else {
					// Any failed condition shows the shortage dialog and keeps the PUK dialog
					// open.
					ShowCloseDialog(Utility.LocalizeText("SHOP-SHORTAGE"), 0);
					sequence = Consts.GameSequence.PUKDIALOGWAIT;
				}
				break;
		}
		yield return new WaitForSeconds(0f);
	}
	private IEnumerator ChangeTradeMag () //交換倍率変更
	{
		lock (this) {
			for (int i = 0; i < cellLists[(int)Consts.ShopScrollType.TRADE].Length; i++) {
				// Every trade cell switches its magnification; tradeMag keeps the value of the
				// last cell.
				cellLists[(int)Consts.ShopScrollType.TRADE][i].changeMagnification();
				tradeMag = cellLists[(int)Consts.ShopScrollType.TRADE][i].magnification;
			}
		}
		manageSound.PlaySelect();
		sequence = Consts.GameSequence.SHOPWAIT;
		yield return new WaitForSeconds(0f);
	}
}
