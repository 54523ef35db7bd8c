/// <summary>
/// Game constants: sizes, balance values, switches and the Localization keys built from tables.
/// </summary>
public static class Define
{
	// Switches
	public const bool USE_ADFURIKUN = false;
	public const bool USE_ADFURIKUN_MOVIE_REWARD = false;
	public const bool USE_ADMOB = true;
	public const bool USE_NENDAD = false;
	public const bool USE_NENDIS = false;
	public const bool USE_TAPJOY_ANNOUNCE = true;
	public const bool USE_INTRO_BGM = true;
	public const bool USE_LETTER = true;
	public const bool USE_SCENE_SPLASH = true;

	public const bool DEBUG_BURST = false;
	public const bool DEBUG_EASYMISSION = false;
	public const bool DEBUG_ENDLESS_BATTERY = false;
	public const bool DEBUG_FORCE_FIRSTGAMEOVER = false;
	public const bool DEBUG_FORCE_OPEN_ONETIMEITEM = false;
	public const bool DEBUG_FULLBURST = false;
	public const bool DEBUG_FULLDEPTHLV = false;
	public const bool DEBUG_GEMMAX = false;
	public const bool DEBUG_GEMRESET = false;
	public const bool DEBUG_IGNORE_ONETIMEITEM_CONSUME = false;
	public const bool DEBUG_MAXSCORE = false;
	public const bool DEBUG_NOTSAVE_UNLOCK = false;
	public const bool DEBUG_SCORE_MAX = false;
	public const bool DEBUG_SHOW_TUTORIAL = false;
	public const bool DEBUG_SKIP_NET = false;
	public const bool DEBUG_SLOW_MODE = false;
	public const bool DEBUG_TAPJOY = false;

	// Localization columns (Localization.csv header)
	public const string EN_US = "English";
	public const string FR = "French";
	public const string RU = "Russian";
	public const string DE = "German";
	public const string PT = "Portuguese";
	public const string JA = "Japanese";
	public const string KO = "Korean";
	public const string ZH_TW = "ChineseTraditional";
	public const string ZH_CN = "ChineseSimplified";
	public const string ES = "Spanish";
	public const string TH = "Thai";

	public const string DIR_PLATFORM = "android";

	// Field: two columns of rocks, ROCK_MAX_Y rows on screen plus ROCK_MAX_Y_OFFSET hidden rows
	public const int ROCK_MAX_X = 2;
	public const int ROCK_MAX_Y = 7;
	public const int ROCK_MAX_Y_OFFSET = 2;
	public const int ROCKCOL_MAX_X = ROCK_MAX_X;
	public const int ROCKCOL_MAX_Y = ROCK_MAX_Y;
	public const int WALLCOL_MAX_X = 2;
	public const int WALLCOL_MAX_Y = ROCK_MAX_Y;
	public const int ROCK_MERGIN_WID = 40;
	public const float ROCK_MERGIN_HEI = 40f;
	public const int BG_MAX = 8;

	public const int STAGE_COUNT = 12;
	public const float TAPSTACK_ENABLE_TIME = 1f;

	// Buttons per ButtonCategory, made by the GameManager
	public static readonly int[] BUTTON_COUNTS = {
		0, 0, 0, 0, 1, 3, 6, 8,		// MISSION_PAGE .. RESULT
		1, 4, 2, 3, 2, 2, 3, 1,		// PURCHASE .. PURCHASE_INFORMATION
		5, 1, 5, 5, 5, 4,			// PAUSE .. MISSION_INFORMATION
	};

	// Digits per NumCategory
	public static readonly int[] NUM_MAX_DIGIT_MAIN = {
		4, 8, 2, 4, 4, 4, 4, 4, 4, 4, 4,	// JEWEL, DOLLAR (score), LEVEL, GEM_A..GEM_H
		3, 3, 3, 3, 2, 3, 2, 4,				// INFO_MISSIONLEVEL .. MISSION_INFO_NUMBER
		4, 1, 4, 5, 0, 8, 3, 3, 3, 0, 0, 0,	// depth, decimals, trade rate (the × and 3 digits), MISSION_NUMBER, -, best score, *_MAIN
	};
	public const int NUM_MAX_DIGIT_STAGE = 3;
	public const int NUM_MAX_DIGIT_GATE = 6;
	public const int GEM_DIGIT = 4;
	public const int DEPTH_INT_DIGIT = 4;
	public const int DEPTH_DEC_DIGIT = 1;
	public const int SCORE_DIGIT = 8;

	// StorageMission.LoadRate: stars of a cleared mission
	public const int BADGE_NONE = 0;
	public const int BADGE_BRONZE = 1;
	public const int BADGE_SILVER = 2;
	public const int BADGE_GOLD = 3;

	// Balance
	public const int NGEM_MAX = 9999;
	public const int PGEM_MAX = 999;
	public const long SCORE_MAX = 99999999L;
	public const int BREAK_MAX = 99999;
	public const int METER_MAX_E = 99999;
	public const int BURST_BONUS = 2;
	public const int TREASURE_BONUS = 3;
	public const int SNOWMAN_BONUS = 2;
	public const int CONTINUE_BASE = 3;
	public const float PINCH_TIME = 3f;
	public const float BATTERY_OFFSET = 1f;
	public const float BATTERY_OFFSET_ISPINCH = 0.5f;
	public const int NEXT_CHARACTER = 3;
	public const int AUTOMATA_UNLOCK_NEW = 2;
	public const int REVIEW_INTERVAL_WORK = 10;
	public const int REVIEW_INTERVAL_ENDLESS = 5;
	public const int VERSION_UPGRADE_BONUS_N = 30;
	public const int VERSION_UPGRADE_BONUS_P = 5;

	// Power-up kit base values (power, battery, alchemy); CSV/shop rows add to them
	public static readonly int[] PUK_BASE = { 1, 60, 1 };
	// Alchemy added per rock hardness level
	public static readonly int[] HARDLV_ALCHEMY = { 0, 1, 2, 3, 4 };

	// Depth meter (10 a row) at which each depth level starts; CSV/incidence has one row per level
	public const int USE_COUNTER = 0;
	public static readonly int[][] DEPTH_CHECKCOUNTER = {
		new int[] { 100, 300, 600, 1000, 1500, 2100, 2800, 3600, 4500 },
	};
	// Battery drain per depth level
	public static readonly float[] DEPTH_OFFSET_CONSUME = { 1f, 1f, 1.2f, 1.4f, 1.6f, 1.8f, 2f, 2.3f, 2.6f, 3f };
	// Endless bonus gems per gem found, per endless level
	public static readonly float[] ENDLESSBONUS_OFFSET = { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f };

	// Cleared missions needed per UnlockType; 32 is the mission whose stage info starts the one-time
	// item tutorial (the ONETIMEITEM level)
	public static readonly int[] UNLOCK_LV = {
		0, 1, 2, 3, 4, 9999, 9999, 9999, 9999, 9999, 9999, 9999, 9999, 9999, 9999, 9999, 9999,
		9999, 9999, 9999, 9999, 9999, 9999, 9999, 9999, 9999, 9999, 9999, 9999, 9999, 9999, 9999, 2,
	};

	// The one-time item (OnetimeItem index) at each slot of the stage info screen
	public static readonly int[] ONETIME_USED = { 0, 1, 2, 3, 4, 5 };

	// Localization keys: the clerk (TitleClerkSpecial, then power-up, equipment, trade, purchase tabs)
	public static readonly string[] CLERK_EXPLAINS = {
		"CLERK-WELCOME-SHOP", "CLERK-WELCOME-TITLE", "CLERK-POWERUP", "CLERK-EQUIPMENT", "CLERK-TRADE", "CLERK-PURCHASE",
	};
	// Localization keys per GameMode: explanation ({0} level), flavour, level label ({0})
	public static readonly string[][] GAMEMODE_EXPLAIN = {
		new string[] { "GAMEMODE-NORMAL-EXPLAIN", "GAMEMODE-NORMAL-FLAVOR", "GAMEMODE-NORMAL-LEVEL" },
		new string[] { "GAMEMODE-ENDLESS-EXPLAIN", "GAMEMODE-ENDLESS-FLAVOR", "GAMEMODE-ENDLESS-LEVEL" },
	};
}
