/*
 * Runs an in-game tutorial overlay. Init loads rows from the CSV/tutorial resource into a table
 * indexed by tutorial id and page. SetExplain, or Next, which advances the page, then picks a
 * stage and checks whether this page is the last row of the matching tutorial. ShowSprite redraws
 * the overlay: it hides every sprite, then dispatches on stage + 1 to a per-tutorial method that
 * shows an Announce message, turns on highlight sprites and sometimes sets a touch target. Callers
 * then poll CanTouchArea, IsCheck, IsWait, touch and the read-and-clear flags such as CheckFinish
 * and StopBattery, while Update runs two timers that raise or clear those flags. Init must run
 * before SetExplain, Next or touch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour
{
	/*=== Inspector ====================================================================*/

	public Announce announce;
	/// <summary>
	/// SetExplain fills this label with fixed text; SetActiveUIs shows or hides it together with
	/// the tutorialUIs.
	/// </summary>
	public UILabel explain;
	public UISprite[] tutorialUIs;
	/// <summary>
	/// ShowSprite enables this on every page; it is switched off when a page sets a touch target or
	/// when the tutorial finishes.
	/// </summary>
	public GameObject collider;
	/// <summary>
	/// Indexed by the int value of TutorialSprite, so the Inspector order must match that enum;
	/// SetSpriteActive skips indexes past the end of the array.
	/// </summary>
	public GameObject[] sprites;
	/// <summary>
	/// Indexed by TutorialAnim values; ResetAnim(ta) skips indexes past the end of the array.
	/// </summary>
	public SpriteAnim[] anims;

	/*=== Enum ====================================================================*/

	public enum TutorialAnim
	{
		EMPTY 		= -99,
		DROPANIM1	= 0,
		DROPANIM2	,
		FINGER_L	,
		FINGER_R	,
	}

	/// <summary>
	/// Each value from 0 up is the index of its object in sprites; MAX is one past the last entry,
	/// and EMPTY lies outside that range.
	/// </summary>
	public enum TutorialSprite
	{
		EMPTY 			= -99,
		AREA_LEFT			= 0,
		AREA_RIGHT			,
		FINGER_L			,
		FINGER_R			,
		BURST_GAUGE			,
		MISSION_GAUGE		,
		BATTERY_GAUGE		,
		ROCK_CHECK			,
		ROCK_CHECK2			,
		HARD_GAUGE			,
		STATUS_POWER		,
		STATUS_BATTERY		,
		STATUS_ALCHEMY		,
		STATUS_EQUIP		,
		SHOP_POWER			,
		SHOP_BATTERY		,
		SHOP_ALCHEMY		,
		TAB_EQUIP			,
		TAB_GEMTRADE		,
		TAB_PURCHASE		,
		GEMAREA				,
		STATUSAREA			,
		STAGE_BUTTON		,
		STAGE_FINGER		,
		PLAY_BUTTON			,
		PLAY_FINGER			,
		SELECT_BUTTON		,
		SELECT_FINGER		,
		LVUP_BUTTON			,
		LVDOWN_BUTTON		,
		SHOP_BUTTON			,
		CHANGE_BUTTON		,
		LEADERBOARD			,
		LEADERBOARD_FINGER	,
		ONETIMEITEM_ALL		,
		ONETIMEITEM_1ST		,
		BG					,
		CLIPPING_STAGE		,
		CLIPPING_SELECT		,
		CLIPPING_PLAY		,
		CLIPPING_LEADERBOARD,
		CHARACHANGE_SCROLL	,
		CHARACHANGE_UNLOCK	,
		CHARACHANGE_STATUS	,
		SHOP_FINGER			,
		TAP_PLAY_B			,
		MAX					,
	}

	/// <summary>
	/// Selects a branch in GetChangeOffsetY; EMPTY lies outside the 0 to 2 range.
	/// </summary>
	public enum TutorialUI
	{
		EMPTY 		= -99,
		FUKIDASHI	= 0,
		TAPPLEASE	,
		INSTRUCTOR	,
	}

	/*=== Variable ====================================================================*/

	private int stage = 0;
	/// <summary>
	/// Zero-based row index within a tutorial. The per-tutorial methods start at case 1, so page 0
	/// shows no Announce.
	/// </summary>
	private int page = 0;
	/// <summary>
	/// Jagged table built by Init: the first index is the CSV id and the second is the page, in CSV
	/// row order.
	/// </summary>
	private TutorialData[][] tutorials;
	/// <summary>
	/// Number of tutorial ids, which is the length of tutorials; SetExplain and touch scan this
	/// many entries.
	/// </summary>
	private int max = 0;

	/// <summary>
	/// -1 means there is no touch target. SetRightFinger sets 0, SetLeftFinger sets 1, and the menu
	/// tutorials set larger codes alongside their highlighted button.
	/// </summary>
	private int canTouchArea = -1;
	/// <summary>
	/// True while the current page needs a specific touch or the tutorial has finished; callers
	/// read it through IsCheck.
	/// </summary>
	private bool isCheck = false;

	/// <summary>
	/// Set by SetExplain when the page is the last row of the matching tutorial; CheckFinish
	/// consumes it.
	/// </summary>
	private bool isFinish = false;

	/// <summary>
	/// Raised 2 seconds after useBattery is set; StopBattery reads it and clears it.
	/// </summary>
	private bool stopBattery = false;
	private bool closeBattery = false;
	private bool useBattery = false;
	/// <summary>
	/// Seconds accumulated while useBattery is true; it returns to 0 when the 2-second limit trips
	/// and again in Start.
	/// </summary>
	private float delayTime = 0;

	private bool setBurst = false;

	// ダイアログ上下アニメ用
	private readonly string[] FUKIDASHI_NAMES = {
		"tutorialFUKIDASHI-00",
		"tutorialFUKIDASHI-01",
		"tutorialFUKIDASHI-00",
		"tutorialFUKIDASHI-00",
	};

	/// <summary>
	/// Set when SetFingers resets the finger animations, so that reset happens once; ResetAnim()
	/// clears it when a tutorial finishes.
	/// </summary>
	private bool isReset = false;

	/// <summary>
	/// setWait marks the pause after a page change; Update clears it once waitTime reaches 0.3
	/// seconds.
	/// </summary>
	private float waitTime = 0;
	private bool setWait = false;

	/*=== Update ====================================================================*/

	public void Start()
	{
		delayTime = 0;
		// Hides every tutorial sprite before the first page is shown.
		CloseSprite();
	}

	public void Update()
	{
		// Battery countdown: after 2 seconds of useBattery, this raises stopBattery and ends the
		// countdown. At 60 fps that takes about 120 frames.
		if(useBattery) {
			delayTime += Time.deltaTime;
			if(delayTime >= 2.0f) {
				stopBattery = true;
				useBattery = false;
				delayTime = 0;
			}
		}

		// Page-change pause: ShowSprite starts it on pages above 0, and IsWait reports true until
		// 0.3 seconds have passed.
		if(setWait) {
			waitTime += Time.deltaTime;
			if(waitTime >= 0.3f) {
				setWait = false;
				waitTime = 0;
			}
		}
	}

	/*=== Method ====================================================================*/

	/* 初期化 */
	public void Init(){

		// Reads every row of the tutorial CSV; the loader is disposed when the using block ends.
		using(CSVLoader loader = new CSVLoader("CSV/tutorial")){
			List<Dictionary<string, object>> data = loader.convert();

			// This local max shadows the field: it holds the highest id + 1 and sizes the outer
			// array.
			int max = 0;
			List<int> pageMax = new List<int>();
			object strId = null;

			foreach(Dictionary<string, object> tutorial in data){

				tutorial.TryGetValue("id", out strId);
				int tutorialId = Convert.ToInt32(strId);

				if(max < tutorialId + 1){
					max = tutorialId + 1;
				}
				// First pass counts rows per id. A slot is appended when an id reaches the list
				// length, so ids are expected to start at 0 and rise by one. For example, ids
				// 0,0,0,1,1 give pageMax [3,2] and max 2.
				if(pageMax.Count <= tutorialId){
					pageMax.Add(1);
				}else{
					pageMax[tutorialId]++;
				}
			}
			this.max = pageMax.Count;

			// Each id's row count becomes the page count of that tutorial.
			tutorials = new TutorialData[max][];
			for (int i = 0; i < max; i++)
			{
				tutorials[i] = new TutorialData[pageMax[i]];
			}

			int currentId = -99;
			int pageCount = 0;

			// Second pass fills pages in row order. pageCount restarts whenever the id changes, so
			// the rows for one id must be contiguous in the CSV.
			foreach(Dictionary<string, object> tutorial in data){

				// The -99 is only the initial value; TryGetValue overwrites it, and when the id
				// key is missing the null result converts to 0.
				object id = -99;
				tutorial.TryGetValue("id", out id);
				int tutorialId = Convert.ToInt32(id);

				if(currentId != tutorialId){
					currentId = tutorialId;
					pageCount = 0;
				}
				tutorials[currentId][pageCount] = new TutorialData(tutorial);
				pageCount++;
			}
		}
	}
	
	/* 待機中かどうか */
	public bool IsWait(){
		return setWait;
	}

	/* 次へ　*/
	public void Next(){
		// Page advances are ignored while the battery countdown runs.
		if(useBattery)
			return;

		// Moves forward one row and redraws, keeping the stage from the previous SetExplain call.
		page++;
		SetExplain(stage, page);
	}

	/* 説明文設定 */
	public void SetExplain(int stage, int page){
		this.stage = stage;
		this.page = page;
		explain.text = "test";


		// Marks the finish when any tutorial has a row at this page for stage + 1 and that row is
		// its last. For example, a tutorial with 5 rows for stage + 1 == 1 finishes at page 4.
		for(int i = 0; i < max; i++){
			// 上位のステージ + 1なのは最初未開放ステージ0(So1)があるため 23/07/13
			if(tutorials[i].Length > page && tutorials[i][page].stage == stage+1 && tutorials[i].Length-1 == page){
				Debug.Log ("FINISH!!!");
				isFinish = true;
			}
		}

		// ShowSprite reads the isFinish value just set, so it must run after the loop.
		ShowSprite();
	}

	/* 説明文シート */
	public int currentpage{
		get{ return page;}
	}

	/* タッチした時の処理 */
	public int touch(){
		// Returns the touch value of the first tutorial whose row at the current page matches
		// stage + 1. It returns 0 when none matches or when the page is past the end of every
		// tutorial.
		for(int i = 0; i < max; i++){
			if(tutorials[i].Length > page && tutorials[i][page].stage == stage+1){
				return tutorials[i][page].touch;
			}
		}

		return 0;
	}

	/* チェック判定 */
	public bool IsCheck(){
		return isCheck;
	}

	/* バッテリー使用中かどうか */
	public bool UseBattery()
	{
		return useBattery;
	}

	/* バッテリーをストップさせたかどうか */
	public bool StopBattery()
	{
		// Read-and-clear: returns true once for each time the flag is raised, so only one caller
		// sees each event.
		if(stopBattery) {
			stopBattery = false;
			return true;
		} else {
			return false;
		}
	}

	/* バッテリーを閉じたかどうか */
	public bool CloseBattery()
	{
		// Same read-and-clear pattern as StopBattery, applied to closeBattery.
		if(closeBattery) {
			closeBattery = false;
			return true;
		} else {
			return false;
		}
	}

	/* バーストを進ませたかどうか */
	public bool SetBurst()
	{
		// Same read-and-clear pattern, applied to setBurst.
		if( setBurst ) {
			setBurst = false;
			return true;
		} else {
			return false;
		}
	}

	/* チュートリアル終了かどうか */
	public bool finished{
		get{ return isFinish;}
	}

	/* チュートリアルを終了しているかどうか */
	public bool CheckFinish()
	{
		// Consumes the finish: hides the Announce, clears the touch target and resets isFinish, so
		// later calls return false until the next finishing page.
		if(isFinish)
		{
			HideAnnounce();
			canTouchArea = -1;
			isFinish = false;
			return true;
		}
		return false;
	}

	/* タッチできるエリアの位置取得 */
	public int CanTouchArea()
	{
		return canTouchArea;
	}

	/* Announce表示 */
	public void ShowAnnounce( Consts.AnnounceType type, int movetype )
	{
		// The Announce is activated before its Show coroutine starts; the coroutine runs on this
		// component.
		announce.active = true;
		StartCoroutine(announce.Show( type, movetype ));
	}

	/* Announce表示 */
	public void ShowAnnounce( Consts.AnnounceType type ){
		// Uses move type 0 for callers that give no placement.
		ShowAnnounce( type , 0);
	}

	/* Announce非表示 */
	public void HideAnnounce()
	{
		Debug.Log("HideAnnounce");
		StartCoroutine(announce.Hide());
	}

	/* 画像表示 */
	private void ShowSprite()
	{
		// Every page starts with no touch target and no check; the per-tutorial methods below set
		// them again when a page needs a tap.
		canTouchArea = -1;
		isCheck = false;

		CloseSprite();
		ChangeFukidashi(0);
		ChangeTapPlease(0);
		ChangeInstructor(0);

		// On by default; pages that set a touch target, and finished tutorials, switch it off
		// again.
		collider.SetActive(true);

		// Dispatches on stage + 1: negative codes pick menu tutorials and positive ones a stage
		// number. Stage 0 gives case 1 and ShowSpriteSTAGE1, and stage -90001 gives -90000 and the
		// first-play tutorial. Any other value shows no Announce.
		switch(stage + 1){

		case -90000:
			ShowSpriteFIRSTPLAY();
			break;
		case -10000:
			ShowSpriteSHOP();
			break;
		case -20000:
			ShowSpriteENDLESS();
			break;
		case -25000:
			ShowSpriteMODECHANGE();
			break;
		case -30000:
			ShowSpriteONETIME();
			break;
		case -40000:
			ShowSpriteCHARACHANGE();
			break;

		// ステージ
		case 1: ShowSpriteSTAGE1();
			break;
		case 2: ShowSpriteSTAGE2();
			break;
		case 7: ShowSpriteSTAGE7();
			break;
		case 13: ShowSpriteSTAGE13();
			break;
		case 25: ShowSpriteSTAGE25();
			break;
		case 37: ShowSpriteSTAGE37();
			break;
		case 49: ShowSpriteSTAGE49();
			break;
		case 61: ShowSpriteSTAGE61();
			break;
		case 85: ShowSpriteSTAGE85();
			break;
		case 97: ShowSpriteSTAGE97();
			break;
		case 121: ShowSpriteSTAGE121();
			break;
		case 133: ShowSpriteSTAGE133();
			break;

		}

		// Runs after the page method, so on a finishing page it forces isCheck on and the collider
		// off; animations reset only if SetFingers has marked them.
		if(isFinish){
			ResetAnim();

			isCheck = true;
			collider.SetActive(false);
		}

		// 1ページ目はすぐにセリフ表示　2ページ目記移行は停止時間を設定
		if(page > 0){
			if(!setWait){
				setWait = true;
			}
		}

	}
	/// <summary>
	/// First-play tutorial. Pages 4 to 6 each highlight one button with a finger, hide the collider
	/// and set a touch code; page 7 shows nothing.
	/// </summary>
	private void ShowSpriteFIRSTPLAY(){
		Debug.Log ("ShowSpriteFIRSTPLAY-" + page);
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.FIRST_1,(int)Consts.BoxMove.UNDER);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.FIRST_2,(int)Consts.BoxMove.UNDER);
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.FIRST_3,(int)Consts.BoxMove.UNDER);
			break;
		case 4: ShowAnnounce(Consts.AnnounceType.FIRST_4,(int)Consts.BoxMove.UNDER);
			SetSpriteActive(TutorialSprite.STAGE_BUTTON);
			SetSpriteActive(TutorialSprite.STAGE_FINGER);
			collider.SetActive(false);
			isCheck = true;
			canTouchArea = 5555;

			break;
		case 5: ShowAnnounce(Consts.AnnounceType.FIRST_5, 4);
			SetSpriteActive(TutorialSprite.SELECT_BUTTON);
			SetSpriteActive(TutorialSprite.SELECT_FINGER);
			collider.SetActive(false);
			isCheck = true;
			canTouchArea = 1111;
			break;
		case 6: ShowAnnounce(Consts.AnnounceType.FIRST_6, 4);
			SetSpriteActive(TutorialSprite.PLAY_BUTTON);
			SetSpriteActive(TutorialSprite.PLAY_FINGER);
			collider.SetActive(false);
			isCheck = true;
			canTouchArea = 3333;
			break;
		case 7: break;
		}
	}

	/// <summary>
	/// Shop tutorial of 13 pages. Each page only shows an Announce and highlight sprites, so none
	/// sets a touch target.
	/// </summary>
	private void ShowSpriteSHOP(){
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.SHOP_1);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.SHOP_2);
			SetSpriteActive(TutorialSprite.GEMAREA);
			SetSpriteActive(TutorialSprite.STATUSAREA);
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.SHOP_3);
			SetSpriteActive(TutorialSprite.STATUSAREA);
			break;
		case 4: ShowAnnounce(Consts.AnnounceType.SHOP_4);
			SetSpriteActive(TutorialSprite.STATUS_POWER);
			SetSpriteActive(TutorialSprite.SHOP_POWER);
			break;
		case 5: ShowAnnounce(Consts.AnnounceType.SHOP_5);
			SetSpriteActive(TutorialSprite.STATUS_POWER);
			SetSpriteActive(TutorialSprite.SHOP_POWER);
			break;
		case 6: ShowAnnounce(Consts.AnnounceType.SHOP_6);
			SetSpriteActive(TutorialSprite.STATUS_BATTERY);
			SetSpriteActive(TutorialSprite.SHOP_BATTERY);
			break;
		case 7: ShowAnnounce(Consts.AnnounceType.SHOP_7);
			SetSpriteActive(TutorialSprite.STATUS_BATTERY);
			SetSpriteActive(TutorialSprite.SHOP_BATTERY);
			break;
		case 8: ShowAnnounce(Consts.AnnounceType.SHOP_8);
			SetSpriteActive(TutorialSprite.STATUS_ALCHEMY);
			SetSpriteActive(TutorialSprite.SHOP_ALCHEMY);
			break;
		case 9: ShowAnnounce(Consts.AnnounceType.SHOP_9);
			SetSpriteActive(TutorialSprite.STATUS_ALCHEMY);
			SetSpriteActive(TutorialSprite.SHOP_ALCHEMY);
			break;
		case 10: ShowAnnounce(Consts.AnnounceType.SHOP_10);
			SetSpriteActive(TutorialSprite.STATUS_EQUIP);
			SetSpriteActive(TutorialSprite.TAB_EQUIP);
			break;
		case 11: ShowAnnounce(Consts.AnnounceType.SHOP_11);
			SetSpriteActive(TutorialSprite.GEMAREA);
			SetSpriteActive(TutorialSprite.TAB_GEMTRADE);
			break;
		case 12: ShowAnnounce(Consts.AnnounceType.SHOP_12);
			break;
		case 13: ShowAnnounce(Consts.AnnounceType.SHOP_13);
			SetSpriteActive(TutorialSprite.SHOP_FINGER);
			break;
		}
	}

	/// <summary>
	/// Endless tutorial: pages 5 and 10 set touch targets, while the leaderboard page only
	/// highlights.
	/// </summary>
	private void ShowSpriteENDLESS(){
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.ENDLESS_1,(int)Consts.BoxMove.UNDER);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.ENDLESS_2,(int)Consts.BoxMove.UNDER);
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.ENDLESS_3,(int)Consts.BoxMove.UNDER);
			break;
		case 4: ShowAnnounce(Consts.AnnounceType.ENDLESS_4,(int)Consts.BoxMove.UNDER);
			break;
		case 5: ShowAnnounce(Consts.AnnounceType.ENDLESS_5,(int)Consts.BoxMove.UNDER);
			SetSpriteActive(TutorialSprite.STAGE_BUTTON);
			SetSpriteActive(TutorialSprite.STAGE_FINGER);
			collider.SetActive(false);
			isCheck = true;
			canTouchArea = 5555;
			break;
		case 6: ShowAnnounce(Consts.AnnounceType.ENDLESS_6, 4);
			break;
		case 7: ShowAnnounce(Consts.AnnounceType.ENDLESS_7, 4);
			break;
		case 8: ShowAnnounce(Consts.AnnounceType.ENDLESS_8, 4);
			break;
		case 9: ShowAnnounce(Consts.AnnounceType.ENDLESS_9, 4);
			SetSpriteActive(TutorialSprite.LEADERBOARD);
			SetSpriteActive(TutorialSprite.LEADERBOARD_FINGER);
			break;
		case 10: ShowAnnounce(Consts.AnnounceType.ENDLESS_10, 4);
			SetSpriteActive(TutorialSprite.PLAY_BUTTON);
			SetSpriteActive(TutorialSprite.PLAY_FINGER);
			collider.SetActive(false);
			isCheck = true;
			canTouchArea = 3333;
			break;
		}
	}

	/// <summary>
	/// Mode-change tutorial of three pages, none with a touch target.
	/// </summary>
	private void ShowSpriteMODECHANGE(){
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.MODECHANGE_1, (int)Consts.BoxMove.UNDER);
			SetSpriteActive(TutorialSprite.GEMAREA);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.MODECHANGE_2, (int)Consts.BoxMove.UNDER);
			SetSpriteActive(TutorialSprite.SHOP_BUTTON);
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.MODECHANGE_3, 2);
			SetSpriteActive(TutorialSprite.CHANGE_BUTTON);
			break;
		}
	}

	/// <summary>
	/// One-time-item tutorial of six pages, all using the same move type.
	/// </summary>
	private void ShowSpriteONETIME(){
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.ONETIMEITEM_1, 3);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.ONETIMEITEM_2, 3);
			SetSpriteActive(TutorialSprite.ONETIMEITEM_ALL);
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.ONETIMEITEM_3, 3);
			break;
		case 4: ShowAnnounce(Consts.AnnounceType.ONETIMEITEM_4, 3);
			break;
		case 5: ShowAnnounce(Consts.AnnounceType.ONETIMEITEM_5, 3);
			SetSpriteActive(TutorialSprite.ONETIMEITEM_1ST);
			break;
		case 6: ShowAnnounce(Consts.AnnounceType.ONETIMEITEM_6, 3);
			break;
		}
	}

	/// <summary>
	/// Character-change tutorial of four pages; the last two use the UNDER move type.
	/// </summary>
	private void ShowSpriteCHARACHANGE(){
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.CHARACHANGE_1, 5);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.CHARACHANGE_2, 5);
			SetSpriteActive(TutorialSprite.CHARACHANGE_SCROLL);
			SetSpriteActive(TutorialSprite.CHARACHANGE_UNLOCK);
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.CHARACHANGE_3, (int)Consts.BoxMove.UNDER);
			SetSpriteActive(TutorialSprite.CHARACHANGE_STATUS);
			break;
		case 4: ShowAnnounce(Consts.AnnounceType.CHARACHANGE_4, (int)Consts.BoxMove.UNDER);
			break;
		}
	}

	/*=== STAGEアニメーション ====================================================================*/

	private void ShowSpriteSTAGE1()
	{
		// Stage tutorials share one shape: numbered pages show Announces and highlights, and the
		// final page calls LastAnnounce, which coincides with the finish when it is the last CSV
		// row. Here pages 1 and 2 ask for a tap on the right area, then on the left.
		Debug.Log ("ShowSpriteSTAGE1-" + page);
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.LEVEL1_1);
			SetRightFinger();
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.LEVEL1_2);
			SetLeftFinger();
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.LEVEL1_3);
			SetSpriteActive(TutorialSprite.MISSION_GAUGE);
			break;
		case 4: LastAnnounce();
			break;
		}
	}

	private void ShowSpriteSTAGE2()
	{
		switch(page)
		{
		case 1: ShowAnnounce(Consts.AnnounceType.LEVEL2_1);
			SetSpriteActive(TutorialSprite.BATTERY_GAUGE);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.LEVEL2_2);
			SetSpriteActive(TutorialSprite.BATTERY_GAUGE);
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.LEVEL2_3);
			SetSpriteActive(TutorialSprite.BATTERY_GAUGE);
			break;
		case 4: LastAnnounce();
			break;
		}
	}

	private void ShowSpriteSTAGE7()
	{
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.LEVEL7_1);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.LEVEL7_2);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 3: LastAnnounce();
			break;
		}
	}

	private void ShowSpriteSTAGE13()
	{
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.LEVEL13_1);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.LEVEL13_2);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.LEVEL13_3);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 4: ShowAnnounce(Consts.AnnounceType.LEVEL13_4);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 5: LastAnnounce();
			break;
		}
	}

	/// <summary>
	/// Pages 4 and 5 ask for a right-side tap while the burst gauge is lit.
	/// </summary>
	private void ShowSpriteSTAGE25()
	{
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.LEVEL25_1);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.LEVEL25_2);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.LEVEL25_3);
			SetSpriteActive(TutorialSprite.BURST_GAUGE);
			break;
		case 4: ShowAnnounce(Consts.AnnounceType.LEVEL25_4);
			SetSpriteActive(TutorialSprite.BURST_GAUGE);
			SetRightFinger();
			break;
		case 5: ShowAnnounce(Consts.AnnounceType.LEVEL25_5);
			SetSpriteActive(TutorialSprite.BURST_GAUGE);
			SetRightFinger();
			break;
		case 6: ShowAnnounce(Consts.AnnounceType.LEVEL25_6);
			SetSpriteActive(TutorialSprite.BURST_GAUGE);
			break;
		case 7: ShowAnnounce(Consts.AnnounceType.LEVEL25_7);
			SetSpriteActive(TutorialSprite.BURST_GAUGE);
			break;
		case 8: ShowAnnounce(Consts.AnnounceType.LEVEL25_8);
			SetSpriteActive(TutorialSprite.BURST_GAUGE);
			break;
		case 9: LastAnnounce();
			break;
		}
	}

	private void ShowSpriteSTAGE37()
	{
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.LEVEL37_1);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.LEVEL37_2);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.LEVEL37_3);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 4: LastAnnounce();
			break;
		}
	}

	private void ShowSpriteSTAGE49()
	{
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.LEVEL49_1);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.LEVEL49_2);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 3: LastAnnounce();
			break;
		}
	}

	private void ShowSpriteSTAGE61()
	{
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.LEVEL61_1);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.LEVEL61_2);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 3: LastAnnounce();
			break;
		}
	}

	private void ShowSpriteSTAGE85()
	{

		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.LEVEL85_1);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.LEVEL85_2);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 3: LastAnnounce();
			break;
		}
	}

	/// <summary>
	/// Pages 3 to 5 ask for taps: right twice, then left.
	/// </summary>
	private void ShowSpriteSTAGE97()
	{
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.LEVEL97_1);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.LEVEL97_2);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.LEVEL97_3);
			SetRightFinger();
			break;
		case 4: ShowAnnounce(Consts.AnnounceType.LEVEL97_4);
			SetRightFinger();
			break;
		case 5: ShowAnnounce(Consts.AnnounceType.LEVEL97_5);
			SetLeftFinger();
			break;
		case 6: ShowAnnounce(Consts.AnnounceType.LEVEL97_6);
			SetSpriteActive(TutorialSprite.ROCK_CHECK2);
			break;
		case 7: ShowAnnounce(Consts.AnnounceType.LEVEL97_7);
			break;
		case 8: LastAnnounce();
			break;
		}
	}

	private void ShowSpriteSTAGE121()
	{
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.LEVEL121_1);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.LEVEL121_2);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.LEVEL121_3);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 4: ShowAnnounce(Consts.AnnounceType.LEVEL121_4);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 5: LastAnnounce();
			break;
		}
	}

	private void ShowSpriteSTAGE133()
	{
		switch(page){
		case 1: ShowAnnounce(Consts.AnnounceType.LEVEL133_1);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			SetSpriteActive(TutorialSprite.BURST_GAUGE);
			break;
		case 2: ShowAnnounce(Consts.AnnounceType.LEVEL133_2);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			SetSpriteActive(TutorialSprite.BATTERY_GAUGE);
			break;
		case 3: ShowAnnounce(Consts.AnnounceType.LEVEL133_3);
			SetSpriteActive(TutorialSprite.ROCK_CHECK);
			break;
		case 4: LastAnnounce();
			break;
		}
	}

	/* 指アニメ */
	private void SetFingers()
	{
		// The finger animations restart only on the first call after a finish reset; later calls
		// just show the sprites.
		if(!isReset)
		{
			isReset = true;
			ResetAnim(TutorialAnim.FINGER_L);
			ResetAnim(TutorialAnim.FINGER_R);
		}

		ChangeFukidashi(1);
		ChangeTapPlease(0);
		SetSpriteActive(TutorialSprite.FINGER_L);
		SetSpriteActive(TutorialSprite.FINGER_R);
	}

	/// <summary>
	/// Unlike SetFingers, this always restarts both finger animations, and it leaves the collider
	/// and touch target as ShowSprite set them.
	/// </summary>
	private void LastAnnounce()
	{
		ShowAnnounce(Consts.AnnounceType.TEMPLATE);
		ResetAnim(TutorialAnim.FINGER_L);
		ResetAnim(TutorialAnim.FINGER_R);
		SetSpriteActive(TutorialSprite.FINGER_L);
		SetSpriteActive(TutorialSprite.FINGER_R);
	}

	/// <summary>
	/// Right-area tap: sets touch code 0, turns the collider off and raises isCheck.
	/// </summary>
	private void SetRightFinger()
	{
		SetSpriteActive(TutorialSprite.AREA_RIGHT);
		SetSpriteActive(TutorialSprite.FINGER_R);
		collider.SetActive(false);
		isCheck = true;
		canTouchArea = 0;
	}

	/// <summary>
	/// Left-area tap: the same as SetRightFinger, but with touch code 1.
	/// </summary>
	private void SetLeftFinger()
	{
		SetSpriteActive(TutorialSprite.AREA_LEFT);
		SetSpriteActive(TutorialSprite.FINGER_L);
		collider.SetActive(false);
		isCheck = true;
		canTouchArea = 1;
	}

	/* 画像一括非表示 */
	private void CloseSprite()
	{
		// Hides every entry, so a page shows only what its method turns on afterwards.
		for(int i=0; i<sprites.Length; i++)
		{
			sprites[i].gameObject.SetActive(false);
		}
	}

	/* UI一括非表示 */
	private void SetActiveUIs(bool flg)
	{
		// The explain label is toggled along with the tutorial UI sprites.
		for (int i = 0; i < tutorialUIs.Length; i++)
		{
			tutorialUIs[i].gameObject.SetActive(flg);
		}
		explain.gameObject.SetActive(flg);
	}

	/* 全画像エリアの1つを表示 */
	private void SetSpriteActive(TutorialSprite ts, bool flg)
	{
		int tsInt = (int)ts;
		// Enum values at or past the array length are skipped rather than throwing.
		if(sprites.Length > tsInt)
			sprites[tsInt].gameObject.SetActive(flg);
	}
	private void SetSpriteActive(TutorialSprite ts)
	{
		SetSpriteActive(ts,true);
	}

	/* 指定アニメシーケンスをリセットして配置を戻して止める */
	private void ResetAnim(TutorialAnim ta)
	{
		// Skips animation values at or past the end of anims.
		if(anims.Length <= (int)ta)
			return;

		anims[(int)ta].Reset();
	}

	/* 全アニメシーケンスをリセットして配置を戻して止める */
	private void ResetAnim()
	{
		// Acts only after SetFingers has set isReset, and clears it so the next SetFingers call
		// resets again.
		if(!isReset)
			return;

		isReset = false;

		for(int i = 0; i < anims.Length; i++){
			anims[i].Reset();
		}
	}

	private void Change(TutorialUI ui, int type)
	{
	}
	private void ChangeFukidashi(int type)
	{
		Change(TutorialUI.FUKIDASHI, type);
	}
	private void ChangeTapPlease(int type)
	{
		Change(TutorialUI.TAPPLEASE, type);
	}
	private void ChangeInstructor(int type)
	{
		Change(TutorialUI.INSTRUCTOR, type);
	}

	/* リサイズ用のオフセット値を取得する */
	private int GetChangeOffsetY(TutorialUI ui, int type)
	{
		// Combinations not listed, such as INSTRUCTOR with type 1, return 0.
		int num = 0;

		switch(ui)
		{
		case TutorialUI.FUKIDASHI:
			switch(type)
			{
			case 0: num = 80; break;
			case 1: num = -120; break;
			case 2: num = 0; break;
			case 3: num = 480; break;
			}
			break;
		case TutorialUI.TAPPLEASE:
			switch(type)
			{
			case 0: num = -28; break;
			case 1: num = 168; break;
			case 2: num = -96; break;
			case 3: num = 380; break;
			}
			break;
		case TutorialUI.INSTRUCTOR:
			switch(type)
			{
			case 0: num = -28; break;
			case 3: num = 380; break;
			}
			break;
		}
		return num;
	}

}
