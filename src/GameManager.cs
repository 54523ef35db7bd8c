/*
 * Runs the game's top-level state machine: Awake hides the game views and shows the splash, Start
 * sets sequence to INIT_START, and each Update reads input, runs buffered taps, then dispatches on
 * sequence. Most dispatch cases first move sequence to a holding value such as GAMESTOP or a *WAIT
 * state and then start a coroutine, so the same case cannot start that coroutine again on the next
 * frame. The per-frame Update* helpers and back-key handling run only once isEnableUpdate is true.
 * OnApplicationPause turns an in-play WAIT into a pause request and, in endless mode, stores the
 * running gem counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla;
using Soomla.Store;

public partial class GameManager : MonoBehaviour , IButtonConfig, IEventConfig {
	
	// External object
	public GameObject		rootMainView;
	public UIRootScale		rootScale;
	public MobileAdsManager	mobileAdsManager;
	public AdfurikunMovieRewardUtility		adfurikunMovieRewardUtility;
	public SplashManager 	manageSplash;
	public IntroductionManager manageIntro;
	public SoundManager 	manageSound;
	public AnimManager 		manageAnim;
	public PopupManager[] 	managePopups;
	public UIScrollView		stageScrollView;
	public UICenterOnChild	stageCenterOnChilden;
	public UIPanel			stagePanel;
	public EveryplayRecorder everyplayRecorder;
	public FBManager		manageFacebook;
	
	// Interface
	public Tap 				tapLeft;
	public Tap 				tapRight;
	public Tap 				tapBurst;
	public Tap 				tapGameInfoTop;		
	public Tap 				tapGameInfoBottom;	
	public Tap 				tapTutorial;	
	public Tap 				tapIntroduction;	
	public Tap 				tapStage;	
	public Tap 				tapPlay;	
	public Tap 				tapSelect;	
	public GameObject[] 	gameViews;		// (x GameViews)	        
	public GameObject[] 	btnViews;		// (x ButtonViews)	        
	public GameObject[] 	numsViews;		// (x NumsViews)
	public UILabel[]		gameLabels;
	public GameObject 		bgCover;	
	public BGAlert			bgAlert;
	public GameObject[] 	bgSkys;
	public Fade 			bgFade;
	public Fog 				bgFog;
	
	public GameObject shadowView;
	public FadeShadow[] bgFadeShadow;
	public GameObject 		untouchView;
	public UISprite			titleGameMode;
	public UILabel			titleLabelEquip;
	public UILabel			titleLabelID;
	public UILabel			titleLabelVER;
	public UILabel			titleLabelGameMode;
	public GameObject[]     focusFrames;
	public GameObject 		gameCollision;
	public UISprite			infoGameMode;
	public Battery			battery;
	public Tutorial 		tutorial;
	public Announce 		announce;
	public UISprite			coverGemCount;
	public GameInformation 	gameinfo;
	public Gauge			gaugeMission;
	public Gauge			gaugeScoreRate;
	public SpecialMeter		burst;
	public Message			message;
	public UISprite			infoMissionType;
	public GameObject[]		tapIcons; 
	public UILabel			labeOnetimeTitle;
	public UILabel			labeOnetimeExplain;
	public UILabel 			labeOnetimePrice;
	public UISprite 		spriteOnetimeTrial;
	public Options 			manageOptions;
	public GameObject 		untouchOnetimeItems;
	public GameObject		PageLightView;		
	public UIToggle 		toggleEveryPlay;
	public ScoreBoard[] 	scoreborads;
	public GameObject 		confettiView;
	public GameObject		buttonBlink;
	public UIScrollView[] 	shopScrollViews;
	public UILabel shopLabelMessage;
	public GameObject shopFukidashi;
	public ShopView			shopview;
	public GameObject[] 	pukBlinks;
	public MessageDialog	messageDialog;
	public InfoWebView  	infoWebview;
	public EndlessBonus 	endlessbonusDialog;
	public VersionUpBonus		versionupbonusDialog;
	public NewRecordDialog		newrecordDialog;
	public AppMigration		appMigration;
	public GameObject		untouchAppMigration;
	public Network			net;
	public GenURL			genURL;
	public CharacterSelect	characterSelect;
	public UILabel debugLabelView;
	public UILabel debugLabelServer;
	public GameObject debugButton;
	
	// Flags for the resume tasks after a SDK's ad have been closed.
	private bool 			loadsAdContinue = false;
	private bool 			showsAdContinue = false;
	private bool			reloadingAdContinue = false;
	/// <summary>
	/// Handle of the running ad reload coroutine, kept so it can be referred to later.
	/// </summary>
	private Coroutine		reloadingAdContinueRoutine;
	
	/// <summary>
	/// When null, the RECHARGEIN case skips its availability check and leaves the movie continue
	/// decision to rechargeMovieCount alone.
	/// </summary>
	private MobileAdsManager.MovieReward[] movieRewards = null;
	private MobileAdsManager.MovieRewardType	showsAdRewardType;
	
	// Tapjoy
	private bool 			usesRecharge;
	private int			 	rechargeCount;
	private int			 	rechargeNum;
	private int			 	rechargeCheck;
	private TapjoyManager 	manageTapjoy;
	private GameObject	 	tapjoy;
	private bool			showTJAnnounce;
	private bool			useTJAnnounce;
	/// <summary>
	/// Read by RECHARGEIN: values below 1 allow one movie continue, and -1 always turns it off,
	/// even though -1 is also below 1.
	/// </summary>
	private int				rechargeMovieCount;
	
	// Sequence
	private Consts.GameSequence sequence;
	private Consts.GameSequence oldsequence;
	private Consts.GameMode gamemode;
	
	// Manager
	private GemAssets		gemAssets;    	// Assets of Reservoir
	private Storage 		storage;    	// Storage of Save
	private StorageMission 	storageM;    	// Storage of Mission
	private StorageItem 	storageI;    	// Storage of Item
	private Automata		automata;		// Automa
	private int[] 			gems;    		// Gem information
	private Incidence[] 	incidences;    	// Incidence information
	private RockFix[] 		rockfixes;    	// Fixed stone information
	private Unlock[] 		unlocks;    	// Unlocked information
	private Character[] 	characters;    	// Character information
	private Gate[]	 		gates;    		// Gate information
	private OnetimeItem[]	onetimeItems;	// One-time item information
	private OTItemData[]	onetimeItemDatas;	// One-time item inventory data
	private int 			onetimePrice;	// One-time item price 
		
	private bool 			isEnableUpdate	= false;
	private bool 			usesLastpage 	= false;
	private bool 			showsTutorial 	= false;
	private bool 			showAnnounce 	= false;
	private bool 			usedAnnounce 	= false;
	private MissionStageData[][] missions;
	private MissionStageData currentMission;
	private int 			missionMax;
	private int 			missionNo;
	private long			oldHighScore;
	private int				endlessLV			= 0;
	private StageCell[] 	stagecellLists;
	/// <summary>
	/// Buffered taps as area id plus timestamp. Update takes at most one per frame, and only in a
	/// waiting state. Entries older than Define.TAPSTACK_ENABLE_TIME are dropped.
	/// </summary>
	private List<TapInfo> 	tapstack;
	private Button[][] 		buttons;
	private Num[][]	 		nums;
	private Vector3[] 		gamePositions;
	private Vector3[] 		buttonPositions;
	private Vector3[] 		numsPositions;
	private BackGround[] 	backgrounds;
	private Wall[,] 		collisionWalls;
	private Wall[,] 		collisionRocks;
	private int 			bgCounter 				= 0;
	private float 			nextMovePositionY 		= 0.0f;
	private bool 			isStageInfoOuted 		= false;
	private bool 			startsMission 			= false;
	private bool 			showsStatusMode			= false;
	private bool			isUnlockEquipment		= false;
	private int[]			statusLVs;


	private OptionWindow 	optionDialog 			= null;
	private NewUnlockDialog newUnlockDialog 		= null;
	
	private CharacterDialog characterDialog 		= null;
	private List<int>		unlockcharacters;
	private List<int[]>		nextunlockcharacters;
	
	
	private int				statusType 				= -1;
	private int				bonusCounter 			= 1;
	private int 			randoffset;
	private Rock[,] 		rocks;
	private int 			rockCounter				= 0;
	private bool 			addsSpecialRock 		= false;
	private bool 			addsRotationRock 		= false;
	private long 			scoreCounter 			= 0;		
	private int 			mineCounter 			= 0;		
	private int 			breakCounter 			= 0;		
	private int				mineTapAreaNow			= 0;		
	private int 			mineTapAreaOld			= -1;
	private int[] 			skipCounterL			= new int[2];
	private int[] 			skipCounterR			= new int[2];
	private int 			sameCounter				= 0;
	private int 			pushCounter				= 0;
	private bool 			tapsLeft 				= false;
	private bool 			tapsRight 				= false;
	private bool 			isStarted 				= false;
	/// <summary>
	/// While true, Update forces automata.status to DOWN every frame, so nothing else can move the
	/// automaton out of DOWN.
	/// </summary>
	private bool 			isDeathState			= false;
	private bool 			usesSpecialRock 		= false;
	private bool 			usesBonusTime 			= false;
	private bool 			usePinchBGM 			= false;
	private float 			pinchTime 				= 0;		
	private bool 			preparesBurst 			= false;
	private int 			burstCount 				= 0;
	private int 			burstLV 				= 0;
	private int 			depthMeter 				= 0;
	private int 			depthLV 				= 0;
	private bool 			canUseBattery 			= true;
	private float 			delayTime				= 0;
	private bool 			switchesAntiGrav 		= false;
	/// <summary>
	/// When true, taps 0 and 1 are swapped before SetProcess.
	/// </summary>
	private bool 			switchesReverse 		= false;
	/// <summary>
	/// While above zero, taps 0 and 1 are swapped as well. This swap stacks with switchesReverse:
	/// with both active, id 0 becomes 1 and then 0 again, so the two cancel out.
	/// </summary>
	private int 			countdownPanic 			= 0;		// #13571
	private Consts.AutomataStatus[] statuslist = { 
		Consts.AutomataStatus.STANDBY, 
		Consts.AutomataStatus.HOLD, 
		Consts.AutomataStatus.MINE, 
		Consts.AutomataStatus.WAIT
	};
	private int OldShowIconID 				= -9999; // Save the turned-off icon IDs
	
	// Tutorial
	private Consts.TutorialSequence firstSequence;
	private Consts.TutorialSequence shopSequence;
	private Consts.TutorialSequence endlessSequence;
	private Consts.TutorialSequence modechangeSequence;
	private Consts.TutorialSequence onetimeitemSequence;
	private Consts.TutorialSequence charachangeSequence;
	private bool 			showTitleTutorial 	= false;
	private int 			tutorialpage 		= -1;	// Tutorial is displayed only once.
	private bool 			showNextMission 	= false;
	
	// Etc view
	private Cutline[]		cutlines;
	private PageLight[]		pagelights;
	private bool 			checkCenterOn;
	/// <summary>
	/// Back-key handling looks here first; its count is logged on each Escape press.
	/// </summary>
	private List<MonoBehaviour> popupDialogStack = new List<MonoBehaviour>();
	
	// New stage initial load flag
	private bool finishStageLoad = false;
	
	// A pause screen is being displayed flag
	private bool showsPauseMenu;
	
	// Hint
	private Hint[]		 	hints;
	
	// For displaying Continue
	private int 			endlessbonus;
	private int 			countRUBY;
	private int 			countEMERALD;
	private int 			countSAPPHIRE;
	private int 			countORICHALCUM;
	private int 			prevRUBY;
	private int 			prevEMERALD;
	private int 			prevSAPPHIRE;
	private int 			prevORICHALCUM;
	private int 			continueCurrentTotalBurst;
	private int 			continueCurrentTotalGem;
	private int 			continueCurrentTotalQuavolix;
	private int 			continueCurrentTotalDepth;
	private long 			continueCurrentTotalScore;
	
	// Confetti
	private BreakEffect		confetti;
	private bool			isShared = false;
	
	// StoreController
	private Shop[] 	shops;		
	private Cell[][] cellLists;	
	private int cellCategory			= 0;
	private int cellNo					= 0;
	private Consts.EquipmentType equipment;
	private Shop currentEquipment;
	
	/// <summary>
	/// While true, the back key does nothing but log.
	/// </summary>
	private bool showLoading					= false;
	
	// Purchase
	private PackageListResponse storeInfoOrichalcum;
	/// <summary>
	/// Axis values from the previous frame. Update compares them with the current frame to act only
	/// when the ±0.2 threshold is crossed.
	/// </summary>
	float prevInputHorizontal = 0.0f;
	float prevInputVertical = 0.0f;
	
	// Debug 980m
	private bool useDebug_start980m = false;
	
	private static bool billingSuported;
	private bool refreshedPrice;
	private PurchaseSequence purchaseSequence;
	private int countUpdateNums;
	private int adInterstitialShowCount;
	private int adInterstitialLastShowTime;
	private bool adInterstitialIsInitialized;
	private Coroutine adInterstitialLoading;
	private static Comparison<VirtualCurrencyPack> currencyPackComparison;
	private int tradeMag = 1;
	
	/// <summary>
	/// Returns the state as of this call; the switch in Update and coroutines may change it within
	/// the same frame.
	/// </summary>
	public Consts.GameSequence GetGameSequence(){
		return sequence;
	}
	
	/// <summary>
	/// Runs before Start. It puts every view in its launch state so that only the splash, cover and
	/// shadow are visible before initialization begins.
	/// </summary>
	public void Awake(){
		Debug.Log ("*** Awake");
		
		bgCover.SetActive(true);
		
		// Unity ignores Application.targetFrameRate while vSyncCount is non-zero, so vSync has to
		// be off for the 15 fps cap below to take effect.
		QualitySettings.vSyncCount = 0;

        // Lower framerate to save battery.
        Application.targetFrameRate = 15;
		
		// Hide views
		ShowTapIcon (-1);	
		ViewObject(Consts.ViewCategory.BASE).SetActive(false);
		ViewObject(Consts.ViewCategory.TAPAREA).SetActive(false);
		ViewObject(Consts.ViewCategory.STAGE).SetActive(true);
		
		// First display
		manageSplash.gameObject.SetActive(true);
		manageIntro.gameObject.SetActive(false);
		
		// Shadow object
		shadowView.SetActive(true);
		untouchView.SetActive(false);
		
		// Tapjoy
		tapjoy = GameObject.Find("TapjoyUnity");
		tapjoy.SetActive(false);
	}
	
	/// <summary>
	/// Sets INIT_START so the first Update begins the init chain through GameInitStart. Keeping
	/// isEnableUpdate false holds back the per-frame helpers until initialization turns it on.
	/// </summary>
	public void Start(){		
		Debug.Log ("*** Start");
        Resources.UnloadUnusedAssets();
        sequence = Consts.GameSequence.INIT_START;
		gamemode = Consts.GameMode.NORMAL;
		isEnableUpdate = false;
	}
	
    /// <summary>
    /// Order each frame: axis input becomes button releases, then at most one buffered tap is run,
    /// then sequence is dispatched. After that, either only Escape is checked (before init) or the
    /// full helper updates and back-key handling run.
    /// </summary>
    public void Update()
    {
		// Raw axis values are -1, 0 or 1 for keys, or the unsmoothed stick value, so crossing ±0.2
		// marks a fresh press.
		float axisHorizontal = Input.GetAxisRaw ("Horizontal");
		float axisVertical = Input.GetAxisRaw ("Vertical");
		
		// Fires only on the frame the axis crosses the threshold. Going from 0 to -1 calls
		// OnRelease(1) once, and holding at -1 does not repeat it. Note that left maps to area 1
		// and right to area 0.
		if(prevInputHorizontal > -0.2f && axisHorizontal <= -0.2f){
			OnRelease(1);
		}
		if(prevInputHorizontal < 0.2f && axisHorizontal >= 0.2f){
			OnRelease(0);
		}
		// Pushing down crosses below -0.2 and is sent as area 99; pushing up is not handled.
		if(prevInputVertical > -0.2f && axisVertical < -0.2f){
			OnRelease(99);
		}
		
		prevInputHorizontal = axisHorizontal;
		prevInputVertical = axisVertical;
		
		// Taps wait in the buffer until the game reaches a state that accepts input, so a tap
		// during a transition is run later instead of being lost.
		if(tapstack != null && tapstack.Count > 0){
			// Perform processing in order from taps of the stack data, but just before moving to wait status
			if(
				sequence == Consts.GameSequence.WAIT ||
				sequence == Consts.GameSequence.TUTORIALWAIT ||
				sequence == Consts.GameSequence.SHOPWAIT ||
				sequence == Consts.GameSequence.TITLE ||
				showTitleTutorial
			){
				// Retrieve taps from existing first data
				TapInfo tapinfo = tapstack[0];
				int id = tapinfo.area;
				
				// Delete data
				tapstack.RemoveAt(0);
				
				// Perform processing
				if(
					sequence == Consts.GameSequence.TITLE ||
					(sequence != Consts.GameSequence.TUTORIALWAIT && showTitleTutorial)
				){
					// Buttons that can be viewed in Title
					if(id == 5555 || id == 3333 || id == 1111){
						NextTutorial (id);
						id = -1;
					}else if(id == 1000){
						// Do Nothing
					}else{
						id = -1;
					}
				}else{
					// Buttons that can be operated above
					if(switchesReverse){
						if(id == 0){ id = 1; }
						else if(id == 1){ id = 0; }
					}
					if(countdownPanic > 0){ // #13571
						if(id == 0){ id = 1; }
						else if(id == 1){ id = 0; }
					}
				}
				// A negative id marks a tap that was consumed or dropped above.
				if(id >= 0){
					SetProcess(id);
				}
			}
			
			// Delete the old data from the stack
			var now = Time.realtimeSinceStartup;
			tapstack.RemoveAll( t => (now - t.time) > Define.TAPSTACK_ENABLE_TIME);
		}
		
		switch(sequence){
			
			// GameInit
			case Consts.GameSequence.INIT_START :   sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(GameInitStart());break;
			case Consts.GameSequence.INIT_SETUP :   sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(GameInitSetUp());break;
			case Consts.GameSequence.INIT_SDK :     sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(GameInitSDK());break;
			case Consts.GameSequence.INIT_INTRO :   sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(GameInitIntro());break;
			case Consts.GameSequence.INIT_NET :   	sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(GameInitNet());break;
			case Consts.GameSequence.INIT_DATA :    sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(GameInitData());break;
			case Consts.GameSequence.INIT_END :	    sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(GameInitEnd());break;
				
			// Game Controll
			case Consts.GameSequence.PROCESS :		sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(GameProcess());break;
				
			// Only parks the sequence; no coroutine is started from here.
			case Consts.GameSequence.INTERSTITIAL_PRE_GAMESTART:
				sequence = Consts.GameSequence.GAMESTOP;
				break;

			// Game Contols
			case Consts.GameSequence.GAMESTART :	sequence = Consts.GameSequence.GAMESTARTWAIT;StartCoroutine(GameStart());break;
			case Consts.GameSequence.GAMEPAUSEIN :	sequence = Consts.GameSequence.GAMEPAUSEWAIT;StartCoroutine(GamePause(true));break;
			case Consts.GameSequence.GAMEPAUSEOUT :	sequence = Consts.GameSequence.GAMEPAUSEWAIT;StartCoroutine(GamePause(false));break;
			
			case Consts.GameSequence.GAMECLEAR :	sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(GameClear());break;
			case Consts.GameSequence.GAMERESULT :	sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(GameResult());break;
			
			// Game End
			case Consts.GameSequence.GAMERETRY :	sequence = Consts.GameSequence.GAMESTOPEND;StartCoroutine(GameEnd(true, false, false));break;	// retry screen
			case Consts.GameSequence.GAMENEXT:	sequence = Consts.GameSequence.GAMESTOPEND;StartCoroutine(GameEnd(false, false, true));break;	// next stage
			case Consts.GameSequence.GAMEEND :		sequence = Consts.GameSequence.GAMESTOPEND;StartCoroutine(GameEnd(false, false, false));break;	// select screen
			case Consts.GameSequence.GAMEENDSHOPIN :sequence = Consts.GameSequence.GAMESTOPEND;StartCoroutine(GameEnd(false, true , false)); break;	// select screen [the shop opens directly from it]
				
			// Game mode change
			case Consts.GameSequence.CHANGEGAMEMODE :sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(ChangeGameMode());break;
				
			// Shared
			case Consts.GameSequence.SHAREPROCESS : 
			case Consts.GameSequence.SHAREPROCESSTW :
			case Consts.GameSequence.SHAREPROCESSFB :
			case Consts.GameSequence.SHAREPROCESSEP :
				// The channel index is this state's distance from SHAREPROCESS, so these four enum
				// values must stay consecutive in this order; SHAREPROCESS gives 0 and
				// SHAREPROCESSEP gives 3.
				StartCoroutine(ShareProcess((int)sequence - (int) Consts.GameSequence.SHAREPROCESS, true));
				break;
				
			// LeaderBoard
			case Consts.GameSequence.LEADERBOARD :	sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(ShowLeaderBoard());break;
				
			// Dialog
			case Consts.GameSequence.HOWTOIN :		sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(ShowPopup(Consts.PopupCategory.HOWTO, true ));break;
			case Consts.GameSequence.HOWTOOUT : 	sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(ShowPopup(Consts.PopupCategory.HOWTO, false ));break;
			case Consts.GameSequence.MISSIONIN :	sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(ShowPopup(Consts.PopupCategory.MISSION, true ));break;
			case Consts.GameSequence.MISSIONOUT : 	sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(ShowPopup(Consts.PopupCategory.MISSION, false ));break;
			case Consts.GameSequence.MISSIONBONUS : sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(MissionBonus());break;
			case Consts.GameSequence.OPTIONIN : 	sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(ShowPopup(Consts.PopupCategory.OPTION, true ));break;
			case Consts.GameSequence.OPTIONOUT : 	sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(ShowPopup(Consts.PopupCategory.OPTION, false ));break;
			case Consts.GameSequence.EXITDIALOGIN : 
				sequence = Consts.GameSequence.GAMESTOP;
				ShowExitDialog();
				break;
			case Consts.GameSequence.EXITDIALOGOUT: 	sequence = Consts.GameSequence.EXITDIALOGWAIT;StartCoroutine(CloseExitDialog());break;
			
			// Continue
			case Consts.GameSequence.RECHARGEPROCESS :
				sequence = Consts.GameSequence.GAMESTOP;
				StartCoroutine(ShowRecharge());
				break;
			case Consts.GameSequence.RECHARGEIN :		
				sequence = Consts.GameSequence.GAMESTOP;
				// #13392
				bool enableMovieReward = false;
				if ( !Define.DEBUG_TAPJOY && rechargeMovieCount < 1 ) {
					// We allow 1 movie reward when users start off from game over cause they didn't have enough to cover. (TapJoy SDK fails to initialize)
					enableMovieReward = true;
				}
				// Check if movie reward is available to play and if is allowed for currennt character.
				if ( movieRewards != null ) {
					bool movieAvailable = false;
					foreach ( MobileAdsManager.MovieReward movieReward in movieRewards ) {
						if ( movieReward.GetRatio(movieReward) > 0 && movieReward.GetAvailability(movieReward) == true ) {
							movieAvailable = true;
							break;
						}
					}
					if ( !movieAvailable ) {
						enableMovieReward = false;
					}
				}
				// If the user redeemed a coin with tapjoy rewards, we disable movie reward.
				if ( rechargeMovieCount == -1 ) { // #13561
					enableMovieReward = false;
				}
				// Button 1 of the CONTINUE group is the movie continue; hiding it leaves the other
				// continue options in the popup.
				ButtonObject(Consts.ButtonCategory.CONTINUE,1).SetActive(enableMovieReward);	// movie continue
				StartCoroutine(ShowPopup(Consts.PopupCategory.RECHARGE, true));
				break;
			case Consts.GameSequence.RECHARGEOUT :		sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(ShowPopup(Consts.PopupCategory.RECHARGE, false));break;
			case Consts.GameSequence.RECHARGEOK :		StartCoroutine(ProcessRecharge(true, false));break;
			case Consts.GameSequence.RECHARGEOK_MOVIE:	StartCoroutine(ProcessRecharge(true, true));break;
			case Consts.GameSequence.RECHARGECANCEL :	StartCoroutine(ProcessRecharge(false, false));break;
			case Consts.GameSequence.RECHARGEWORK :		StartCoroutine(SetRecharge());break;
				
			// StageInfomation
			case Consts.GameSequence.STAGEINFOIN :		sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(ShowPopup(Consts.PopupCategory.STAGEINFO, true ));break;
			case Consts.GameSequence.STAGEINFOOUT : 	sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(ShowPopup(Consts.PopupCategory.STAGEINFO, false ));break;
			case Consts.GameSequence.STAGEINFOSTART : 	sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(StageStart());break;
			case Consts.GameSequence.STAGEINFOCANCEL : 
			case Consts.GameSequence.STAGEINFOOK : 		
				// Gives 0 for STAGEINFOCANCEL and 1 for STAGEINFOOK, which depends on those two
				// enum values being adjacent in that order.
				StartCoroutine(StageInfoProgress((int)sequence -(int) Consts.GameSequence.STAGEINFOCANCEL)); 
				break;
			case Consts.GameSequence.STAGEINFOSHOPIN :
				sequence = Consts.GameSequence.GAMESTOP;
				// Both coroutines start in the same frame and run side by side: the stage info
				// closes while the shop opens.
				StartCoroutine(StageInfoOut());
				StartCoroutine(MoveShop(true));
				break;
			case Consts.GameSequence.STAGEINFOBUYONETIMEITEM :
				sequence = Consts.GameSequence.GAMESTOP;
				StartCoroutine(StageInfoBuyOnetimeItem());
				break;

			// StageSelect
			case Consts.GameSequence.STAGEIN :			sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(ShowPopup(Consts.PopupCategory.STAGE, true ));break;
			case Consts.GameSequence.STAGEOUT :			sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(ShowPopup(Consts.PopupCategory.STAGE, false ));break;
				
			// Shop
			case Consts.GameSequence.SHOPIN :			sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(MoveShop(true));break;
			case Consts.GameSequence.SHOPOUT :			sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(MoveShop(false));break;
				
			// Character Change
			case Consts.GameSequence.CHARACHANGEIN :	sequence = Consts.GameSequence.GAMESTOP;StartCoroutine(CharaChange());break;
				
			// Storecontroller
			case Consts.GameSequence.SHOPMENU_POWERUP : 
			case Consts.GameSequence.SHOPMENU_EQUIPMENT :
			case Consts.GameSequence.SHOPMENU_GEMTRADE : 
			case Consts.GameSequence.SHOPMENU_PURCHASE : 
				// Menu index 0 to 3 follows the enum order POWERUP, EQUIPMENT, GEMTRADE, PURCHASE.
				StartCoroutine(ShopMenu((int) sequence - (int) Consts.GameSequence.SHOPMENU_POWERUP)); 
				break;
			
			case Consts.GameSequence.SHOPMENU_PROCESS : 
				sequence = Consts.GameSequence.GAMESTOP;
				StartCoroutine(BuyConfirm()); 
				break;
			case Consts.GameSequence.PUKDIALOGIN : 		
				sequence = Consts.GameSequence.GAMESTOP;
				StartCoroutine(ShowPopup(Consts.PopupCategory.PUKDIALOG, true)); 
				break;
			case Consts.GameSequence.PUKDIALOGOUT : 	
				sequence = Consts.GameSequence.GAMESTOP;
				StartCoroutine(ShowPopup(Consts.PopupCategory.PUKDIALOG, false));	
				break;
			case Consts.GameSequence.PUKDIALOGCANCEL :
			case Consts.GameSequence.PUKDIALOGOK : 		
				// Cancel maps to 0 and OK to 1, by the adjacency of the two enum values.
				StartCoroutine(PUKDialogProcess((int)sequence - (int) Consts.GameSequence.PUKDIALOGCANCEL)); 
				break;
			case Consts.GameSequence.CHANGETRADEMAG :
				sequence = Consts.GameSequence.GAMESTOP;
				StartCoroutine(ChangeTradeMag()); 
				break;
			
			case Consts.GameSequence.GAMEMISSIONEXIT :
				sequence = Consts.GameSequence.GAMESTOP;
				StartCoroutine(GameFinish(true));
				break;
			
			case Consts.GameSequence.GAMESHOWSTATUS_TITLE:
			case Consts.GameSequence.GAMESHOWSTATUS_SHOP:
				// The index must be taken before sequence is overwritten on the next line. TITLE
				// gives 0 and SHOP gives 1.
				int index = (int)sequence - (int)Consts.GameSequence.GAMESHOWSTATUS_TITLE;
				sequence = Consts.GameSequence.GAMESTOP;
				StartCoroutine(ShowStatus(index, statusType));
				break;
			
			// Holding states: Update does nothing while a coroutine or dialog is in progress.
			case Consts.GameSequence.GAMERESULTWAIT:
			case Consts.GameSequence.GAMEPAUSEWAIT:
			case Consts.GameSequence.GAMESTOP:
				break;
			
			case Consts.GameSequence.PURCHASEIN:
				sequence = Consts.GameSequence.GAMESTOP;
				StartCoroutine(PurchaseIn());
				break;
			
			case Consts.GameSequence.PURCHASEWAIT:
				break;
			
			case Consts.GameSequence.PURCHASEOUT:
				sequence = Consts.GameSequence.GAMESTOP;
				StartCoroutine(PurchaseOut());
				break;
			
			case Consts.GameSequence.APP_END:
				// Switching to EMPTY first keeps APP_END from calling Quit again on later frames
				// before the app exits.
				sequence = Consts.GameSequence.EMPTY;
				Application.Quit();
				break;
		}
		
		// Before initialization enables updates, the back key quits at once, since no dialogs or
		// popups exist yet.
		if(!isEnableUpdate) {
			if(Input.GetKeyDown(KeyCode.Escape)){
				Application.Quit();
			}
			return;
		}
		
		// Per-frame helpers, called in this fixed order after the sequence dispatch of this frame.
		UpdateWall();
		UpdateCellSelect();
		UpdateLV();
		UpdateMission();
		UpdateFogAlpha();
		UpdateNums();
		UpdateBadge();
		UpdateBattery();
		UpdateBGAlert();
		UpdateStageSelect();
		UpdateUnlockTutorial();
		UpdateCharaChange();
		UpdateUnlockCharacter();
		UpdateScreen();
		UpdateTapjoyAnnounce();
		UpdateTapjoyAdSense();
		UpdateTapjoyRechargeMovie();
		
		// #15412
		if (isDeathState)
		{
			if (automata.status != Consts.AutomataStatus.DOWN)
			{
				automata.status = Consts.AutomataStatus.DOWN;
			}
		}
		
		// Application end
		if(Input.GetKeyDown(KeyCode.Escape)){
			// Back key
			Debug.Log("BackKey, seq="+sequence+", count="+popupDialogStack.Count);
			if(showLoading){
				Debug.Log("Show Loading");
			}else if(showTitleTutorial){
				Debug.Log("Show Title Tutorial");
			}else if(IsPopupDialogNotEmpty()){
				// Close popup dialogs opened in view
				CancelPopupDialog();
			}else if(!CheckShowFirst(1)){
				switch(sequence){
					case Consts.GameSequence.PUKDIALOGWAIT:			OnRelease (Consts.ButtonCategory.SHOP_DIALOG, Consts.ButtonType.CANCEL_SQUARE	);break;
					case Consts.GameSequence.CHARACHANGEWAIT:
						characterSelect.Cancel();
						break;
					case Consts.GameSequence.PURCHASEWAIT:			OnRelease (Consts.ButtonCategory.PURCHASE_INFORMATION, Consts.ButtonType.CANCEL_SQUARE	);break;
					// On the result screen the back key acts only when the first result button is
					// GAME_TITLE; otherwise it is ignored.
					case Consts.GameSequence.GAMERESULTWAIT:
						if(ButtonObject(Consts.ButtonCategory.RESULT, 0).type == Consts.ButtonType.GAME_TITLE){
							OnRelease (Consts.ButtonCategory.RESULT, Consts.ButtonType.GAME_TITLE);
						}
						break;
					default:
						switch(sequence){
							// On the title screen the back key asks to quit through the exit
							// dialog instead of quitting directly.
							case Consts.GameSequence.TITLE:				sequence = Consts.GameSequence.EXITDIALOGIN; break;
							case Consts.GameSequence.WAIT:				OnRelease (Consts.ButtonCategory.GAME, Consts.ButtonType.GAME_PAUSE		);break;
							case Consts.GameSequence.SHOPWAIT:			OnRelease (Consts.ButtonCategory.SHOP, Consts.ButtonType.SHOP_EXIT			);break;
							case Consts.GameSequence.OPTIONWAIT:		OnRelease (Consts.ButtonCategory.OPTION_PAGE, Consts.ButtonType.CANCEL_SQUARE	);break;
							case Consts.GameSequence.PAUSEMENU:			OnRelease (Consts.ButtonCategory.PAUSE, Consts.ButtonType.GAME_PLAY			);break;
							case Consts.GameSequence.STAGEWAIT:			OnRelease (Consts.ButtonCategory.MISSION_SELECT, Consts.ButtonType.MISSION_CANCEL);break;
							// The cancel is skipped while the message dialog is visible over the
							// stage info.
							case Consts.GameSequence.STAGEINFOWAIT:	if(!this.messageDialog.IsVisible()){	OnRelease (Consts.ButtonCategory.MISSION_INFORMATION, Consts.ButtonType.CANCEL_SQUARE	);}break;
							case Consts.GameSequence.RECHARGEWAIT:		OnRelease (Consts.ButtonCategory.CONTINUE, Consts.ButtonType.CONTINUE_CANCEL		);break;
						}
						break;
				}
			}
		}
		
		// Display current status ( for debugging ) 
		{
			// Mirrors the current sequence into the object name and the debug label. Each is
			// compared before assignment so it is written only when the text changes.
			string GameObjectName = string.Format("MAIN-CONTROLLER[{0}]",sequence.ToString());
			if( gameObject.name != GameObjectName ){
				gameObject.name = GameObjectName;
			}
			if( debugLabelView.text != gameObject.name ){
				debugLabelView.text = gameObject.name;
			}
		}
		
		
    }
	
	/// <summary>
	/// Store event handlers are attached and detached alongside the component's enabled state, so
	/// disabled instances get no store callbacks.
	/// </summary>
	public void OnEnable() {
		AttachStoreEvents();
	}
	
	public void OnDisable() {
		DetachStoreEvents();
		// manageTapjoy is not assigned in Awake or Start, so it may still be null here.
		if(manageTapjoy != null) manageTapjoy.Disable();
		
	}
	
	public void OnDestroy() {
	}
	
	// Pause implements
	public void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus == true)
		{
			Debug.Log ("OnApplicationPause("+pauseStatus+"): sequence=" +sequence);
			if(sequence == Consts.GameSequence.WAIT)
			{
				// A running game is turned into a pause request, so the next Update after resuming
				// starts GamePause(true).
				sequence = Consts.GameSequence.GAMEPAUSEIN;
			}
			// Relies on enum order: every state at or after GAMESTART counts as in-game. Only
			// endless mode stores its gem counts to temporary storage here.
			if(sequence >= Consts.GameSequence.GAMESTART){
				if(IsGameModeEndless()){
					storage.SaveGemTemp(Consts.RockType.RUBY, countRUBY);
					storage.SaveGemTemp(Consts.RockType.EMERALD, countEMERALD);
					storage.SaveGemTemp(Consts.RockType.SAPPHIRE, countSAPPHIRE);
					storage.SaveGemTemp(Consts.RockType.ORICHALCUM, countORICHALCUM);
					storage.MasterSaveTemp();
				}
			}
		}
		else
		{
			// On return to the foreground the screen is set back to portrait before anything else.
			Screen.orientation = ScreenOrientation.Portrait;
			// #13383 : workaround for the game center unable to successful login
			base.StartCoroutine (GameCenter.OnResume ()); 
		}
	}
}
