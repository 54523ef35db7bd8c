/*
 * Fills a score board panel. SetBoard picks sprites, colors and the medal icon from the board
 * type, mode, level and rate. SetNum stores one value per number row. Start builds a row of Num
 * digits under each numViews entry, sized by DIGITS at the same index, so numViews may not have
 * more entries than DIGITS. Update draws the rows once after each SetNum and sets the final
 * visibility of the new-record, bonus, level and hint views.
 */
using UnityEngine;

public class ScoreBoard : MonoBehaviour
{
	public UISprite background = null;
	public UISprite character = null;
	public UISprite gamemode = null;
	public GameObject worklv = null;
	public UISprite endless = null;
	public UISprite rateIcon = null;
	public UISprite rateFlash = null;
	public SpriteAnim rateIconAnim = null;
	public UISprite explainBG = null;
	public UILabel explain = null;
	public UISprite buttonBG = null;
	public GameObject hintView = null;
	public UISprite spriteHint = null;
	public UILabel labelHint = null;
	public GameObject newrecord = null;
	public GameObject bonus = null;
	public GameObject[] numViews = null;

	/// <summary>
	/// One entry per row, indexed like numViews and counts. For rows 7 and 9, Update turns digit 0
	/// into a plus sign with SetSPlus.
	/// </summary>
	static readonly int[] DIGITS = new int[] {
		Define.GEM_DIGIT  + 1,      // —Œ
		Define.GEM_DIGIT  + 1,      // Ÿ
		Define.GEM_DIGIT  + 1,      // ƒ
		Define.GEM_DIGIT  + 1,      // ê
		Define.DEPTH_INT_DIGIT,     // ”[‚³(D ‘åÜ‚è)
		Define.DEPTH_DEC_DIGIT,     // ”[‚³(D ¬Ü‚è)
		Define.SCORE_DIGIT,         // ƒXƒRƒA
		Define.SCORE_DIGIT + 1,     // ƒŠƒU[ƒ‹ƒgƒXƒRƒA
		Define.NUM_MAX_DIGIT_STAGE, // ƒXƒe[ƒW”
		Define.GEM_DIGIT  + 1,      // “Á•êXƒ\[ƒu
	};
	static readonly Consts.RockType[] GEMS = new Consts.RockType[] {
		Consts.RockType.RUBY,
		Consts.RockType.EMERALD,
		Consts.RockType.SAPPHIRE,
		Consts.RockType.ORICHALCUM,
	};

	/// <summary>
	/// MEDAL_INTERVALS, MEDAL_COUNTS, MEDAL_NAMES and FLASH_COLORS are parallel arrays indexed by
	/// rate (0–5). Entries 4 and 5 are name prefixes for animated icons with interval 6 and 4
	/// frames.
	/// </summary>
	static readonly int[] MEDAL_INTERVALS = new int[] {
		0,
		0,
		0,
		0,
		6,
		6,
	};
	static readonly int[] MEDAL_COUNTS = new int[] {
		0,
		0,
		0,
		0,
		4,
		4,
	};
	static readonly string[] MEDAL_NAMES = new string[] {
		"GAMEINFO-RATE-00-BLANK",
		"GAMEINFO-RATE-01-GOLD",
		"GAMEINFO-RATE-02-SILVER",
		"GAMEINFO-RATE-03-COPPER",
		"GAMEINFO-RATE-NEWRECORD-",
		"GAMEINFO-RATE-FINISH-",
	};
	static readonly Color[] FLASH_COLORS = new Color[] {
		Utility.RGBColor(0xff, 0xff, 0xff),
		Utility.RGBColor(0xff, 0xce, 0x00),
		Utility.RGBColor(0xd7, 0xd4, 0xf0),
		Utility.RGBColor(0xf4, 0xbe, 0x6d),
		Utility.RGBColor(0xff, 0xce, 0x00),
		Utility.RGBColor(0xd7, 0xd4, 0xf0),
	};
	/// <summary>
	/// Indexed by endless level 0–6. Index 0 is also used in normal mode.
	/// </summary>
	static readonly Color[] ENDLESS_COLORS = new Color[] {
		Utility.RGBColor(0xff, 0xff, 0xff),
		Utility.RGBColor(0xff, 0xAC, 0x9D),
		Utility.RGBColor(0xff, 0xd8, 0x9D),
		Utility.RGBColor(0xf6, 0xfe, 0x9f),
		Utility.RGBColor(0x9d, 0xeb, 0xd0),
		Utility.RGBColor(0x9d, 0xc4, 0xe8),
		Utility.RGBColor(0xe6, 0x9d, 0xe3),
	};
	/// <summary>
	/// Index 0 is used for RESULT boards and index 1 for every other type, as in BUTTONBG_COLORS.
	/// </summary>
	static readonly Color[] EXPLAINBG_COLORS = new Color[] {
		Utility.RGBColor(48f, 83f, 152f),
		Utility.RGBColor(52f, 124f, 65f),
	};
	static readonly Color[] BUTTONBG_COLORS = new Color[] {
		Utility.RGBColor(132f, 108f, 79f),
		Utility.RGBColor(79f, 119f, 132f),
	};

	Consts.ScoreBoardType type = Consts.ScoreBoardType.EMPTY;
	int depth = 6;

	Num[][] nums = null;
	long[] counts = null;

	bool isNew = false;
	bool isNormal = false;

	/// <summary>
	/// Set once the current counts are drawn and cleared by SetNum, so each SetNum triggers exactly
	/// one redraw.
	/// </summary>
	bool update = false;

	string hinttext;


	public string type2s {
		get { return type.ToString(); }
	}
	public int type2i {
		get { return (int)type; }
	}
	public bool IsResult {
		get { return type == Consts.ScoreBoardType.RESULT; }
	}
	public bool IsPause {
		get { return type == Consts.ScoreBoardType.PAUSE; }
	}


	// Use this for initialization
	public void Start()
	{
		// Throws if numViews has more than DIGITS.Length (10) entries.
		int i = numViews.Length;
		nums = new Num[i][];
		for (int idx=0; idx<i; idx++) {
			nums[idx] = new Num[DIGITS[idx]];
			for (int n=0; n<DIGITS[idx]; n++) {
				GameObject obj = Num.Instantiate(numViews[idx], depth);
				Num digit = obj.GetComponentInChildren<Num>();
				nums[idx][n] = digit;
			}
		}
	}

	// Update is called once per frame
	public void Update()
	{
		// counts stays null until the first SetNum, so nothing is drawn before then.
		if (!update && counts != null) {
			// space and align are the arguments passed to UpdateNumsPosition for the row. Each
			// branch sets them for its own number style.
			int space = -1;
			int align = 1;
			// SetBoard forces newrecord and worklv active, and their real state is applied only
			// here, after the next SetNum.
			newrecord.SetActive(isNew);
			bonus.SetActive(!isNormal);
			worklv.SetActive(isNormal);
			hintView.SetActive(type == Consts.ScoreBoardType.RESULT);
			for (int i=0; i<nums.Length; i++) {
				if (Utility.IsActiveNums(nums[i])) {
					// Each branch picks the digit style for its row. Rows 0–5 use small digits
					// with spacing -2; the score row uses large digits with spacing -1.
					if (i <= 3) {
						// Ÿ¡ÌØ«éÈÌÅè®¶ÁÏX o[,G,TtBC,XsNg[}P
						Utility.UpdateNumsDigitS(ref nums[i], counts[i], DIGITS[i], 3);
						space = -2;
						align = 1;
					} else if (i <= 5) {
						// [³,Ê,ÊXJA,XubgÝæãsN\,yÝæãsNZ
						Utility.UpdateNumsDigitS(ref nums[i], counts[i], DIGITS[i], 3); // goldtXg[ðjü
						space = -2;
						align = 1;
					} else if (i == 6) {
						// XRA
						Utility.UpdateNumsDigitL(ref nums[i], counts[i], DIGITS[i], -1); // goldtXg[ðjü
						space = -1;
						align = 1;
					} else if (i == 7) {
						// ¢L^XRA
						Utility.UpdateNumsDigitXS(ref nums[i], counts[i], DIGITS[i], -1, Consts.NumColor.BRIGHTYELLOW);
						nums[i][0].SetSPlus(Consts.NumColor.BRIGHTYELLOW);
						space = -2;
						align = 1;

					} else if (i == 8) {
						// fü(É¿ÅÁÝ)
						Utility.UpdateNumsDigitM(ref nums[i], counts[i], DIGITS[i], -1);
						// Row 8 is the only one with align -1.
						space = -1;
						align = -1;
					} else if (i == 9) {
						// ÁêXRA
						Utility.UpdateNumsDigitXS(ref nums[i], counts[i], DIGITS[i], -1, Consts.NumColor.LIME);
						nums[i][0].SetSPlus(Consts.NumColor.LIME);
						space = -2;
						align = 1;
					}
					Utility.UpdateNumsPosition(ref nums[i], ref numViews[i], false, 0, space, align);
				}
			}
			update = true;
		}
	}

	/// <summary>
	/// rate must be 0–5 or -1. When isNormal is false, lv must be 0–6 to index ENDLESS_COLORS.
	/// </summary>
	public void SetBoard(Consts.ScoreBoardType t, bool isNormal, int lv,
	UIAtlas atlas, string spriteName, int rate, bool flash, bool isNewRecord,
    string text , string hinttext)
	{
		this.isNormal = isNormal;
		type = t;
		background.spriteName = "GAMEINFO-BG-" + type2s;
		character.atlas = atlas;
		character.spriteName = spriteName;
		gamemode.spriteName = !isNormal ? "TEXT-GAMEINFO-ENDLESS" : "TEXT-GAMEINFO-WORKLV";
		endless.spriteName = !isNormal ? string.Format("TEXT-GAMEINFO-ENDLESS-LV{0}", lv) : string.Empty;
		explain.text = text;
		explain.pivot = IsResult ? UIWidget.Pivot.Left : UIWidget.Pivot.Right;
		
		labelHint.text = hinttext;
		
		int i = IsResult ? 0 : 1; // result ‚Å”wŒi•ÏX
		explainBG.color = EXPLAINBG_COLORS[i];
		buttonBG.color = BUTTONBG_COLORS[i];
		// Normal mode ignores lv and uses color 0.
		if (isNormal) lv = 0;
		gamemode.color = ENDLESS_COLORS[lv];
		endless.color = ENDLESS_COLORS[lv];
		worklv.SetActive(isNormal);

		// -1 maps to the last entry, 5, so the icon uses the FINISH prefix.
		if (rate == -1) rate = MEDAL_NAMES.Length - 1;
		// Only a RESULT board in normal mode shows a static medal; all other cases drive the
		// sprite animation with a name prefix.
		if (IsResult && isNormal) {
			rateIconAnim.enabled = false;
			rateIcon.spriteName = MEDAL_NAMES[rate];
		} else {
			rateIconAnim.enabled = true;
			rateIconAnim.namePrefix = MEDAL_NAMES[rate];
			rateIconAnim.animInterval = MEDAL_INTERVALS[rate];
			rateIconAnim.spriteCount = MEDAL_COUNTS[rate];
		}
		rateFlash.gameObject.SetActive(flash);
		rateFlash.color = FLASH_COLORS[rate];
		
		isNew = isNewRecord;

		newrecord.SetActive(true);
		worklv.SetActive(true);
	}

	public void SetNum(params long[] datas)
	{
		int i = numViews.Length;
		// Allocated once and reused. datas needs at least numViews.Length values; extra values are
		// ignored.
		if (counts == null) counts = new long[i];
		for (int idx=0; idx<counts.Length; idx++) {
			counts[idx] = datas[idx];
		}
		update = false;
	}
}
