/*
 * Draws one stage button: its level number, a badge and a button sprite chosen from touch and
 * rate. Instantiate stores parent and depth, and Start builds the digit objects and the button.
 * Update redraws only when isUpdated has been cleared, which the touch, rate and SetLevelNum
 * setters do only when their value actually changes. Presses are recorded only while touch is
 * true.
 */
using UnityEngine;

public class StageSelect : MonoBehaviour, IButtonConfig {
	private static readonly string ICON_PREFIX = "cell";
	
	private static readonly string[] BADGE_NAMES = {
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
	};
	
	private static readonly string[] BUTTON_NAMES = {
		"BUTTON-WORK-00-UNLOCK",
		"BUTTON-WORK-00-LOCK",
		"BUTTON-WORK-01-GOLD",
		"BUTTON-WORK-02-SILVER",
		"BUTTON-WORK-03-COPPER",
	};
	
	public UISprite sprite;
	public UISprite badge;
	public UISprite here;
	public GameObject numView;
	public GameObject buttonView;
	
	private Transform parent;
	private int depth;
	
	private int level;
	
	private Num[] nums;
	
	private Button button;
	
	private bool isUpdated		= false;
	private bool _isSelected	= false;
	private bool _touch		= false;
	/// <summary>
	/// Starts at BADGE_NONE, so a new button shows the plain unlock or lock sprite.
	/// </summary>
	private int _rate		= Define.BADGE_NONE;
	private Vector3 basePosition = Vector3.zero;
	private string itemName = string.Empty;
	private string spriteName = string.Empty;
	
	public static GameObject Instantiate(GameObject parent, int depth) {
    	GameObject gameObject = (GameObject)GameObject.Instantiate(Resources.Load("StageSelect"));
    	StageSelect select = gameObject.GetComponent<StageSelect>();
    	select.parent = parent.transform;
    	select.depth = depth;
    	return gameObject;
	}

	private void Start () {
		transform.parent = parent;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		basePosition = transform.localPosition;

		nums = new Num[Define.NUM_MAX_DIGIT_STAGE];
		for (int i = 0; i < Define.NUM_MAX_DIGIT_STAGE; i++) {
			GameObject gameObject = Num.Instantiate(numView, depth + 2);
			Num num = gameObject.GetComponentInChildren<Num>();
			nums[i] = num;
		}
		
		GameObject buttonObject = Button.Instantiate(this, buttonView, depth + 1);
		button = buttonObject.GetComponentInChildren<Button>();
		button.category = Consts.ButtonCategory.MISSION_WORK;
		button.type = Consts.ButtonType.MISSION_WORK_SELECT;
		
		sprite.depth = depth;
		isUpdated	= false;
		_isSelected	= false;
		
		UpdateObjectName();
	}
	
	private void Update() {
		if (isUpdated == false) {
			
			// Digits are coloured OFF while touch is false, and numView is then hidden anyway.
			Utility.UpdateNumsDigitM(ref nums, level, Define.NUM_MAX_DIGIT_STAGE, (int)Consts.FontSize.STAGE_NUMBER, (touch==false) ? Consts.NumColor.OFF : Consts.NumColor.WHITE);
			Utility.UpdateNumsPosition(ref nums, ref numView, true);
			numView.SetActive(touch);
			
			// The here marker shows only on a touched stage that has no badge yet.
			if (touch && _rate == Define.BADGE_NONE) {
				here.gameObject.SetActive(true);
			} else {
				here.gameObject.SetActive(false);
			}
			
			button.position = Vector3.zero;
			button.touch = true;
			
			// BADGE_NAMES is indexed by _rate whenever touch is true, so every rate in use must be
			// below four.
			badge.spriteName = (touch == false) ? string.Empty : BADGE_NAMES[_rate];
			
			// No badge picks index 0 or 1 depending on touch; gold, silver and bronze map to 2, 3
			// and 4. A rate outside these four cases leaves the sprite unchanged.
			switch (_rate) {
			case Define.BADGE_NONE:	sprite.spriteName = BUTTON_NAMES[(touch==true) ? 0 : 1]; break;
			case Define.BADGE_GOLD:		sprite.spriteName = BUTTON_NAMES[2]; break;
			case Define.BADGE_SILVER:		sprite.spriteName = BUTTON_NAMES[3]; break;
			case Define.BADGE_BRONZE:		sprite.spriteName = BUTTON_NAMES[4]; break;
			}

			UpdateObjectName();
			
			isUpdated = true;
		}
	}

	public	void OnRelease(Consts.ButtonCategory category, Consts.ButtonType type) {
		lock (this) {
			// Presses on untouched stages are ignored, so isSelected stays false for them.
			if (touch == true) {
				switch (category) {
				case Consts.ButtonCategory.MISSION_WORK:
					switch (type) {
					case Consts.ButtonType.MISSION_WORK_SELECT:
						_isSelected = true;
						break;
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Read-and-clear, so each press is seen by one reader only.
	/// </summary>
	public	bool isSelected {
		get {
			bool result = _isSelected;
			_isSelected = false;
			return result;
		}
	}
	
	public	bool touch {
		get { return _touch; }
		// Comparing first keeps repeated assignments, such as StageCell forwarding the same touch
		// on every call, from forcing a redraw.
		set { if (_touch != value) { _touch = value; isUpdated = false; } }
	}

	public	int rate {
		get { return _rate; }
		set { if (_rate != value) { _rate = value; isUpdated = false; } }
	}

	public	Vector3 position {
		get { return transform.localPosition; }
		set {
			transform.localPosition = value;
			basePosition = transform.localPosition;
		
			UpdateObjectName();
		}
	}
	
	public	float positionX {
		get { return position.x; }
		set {
			Vector3 p = position;
			p.x = value;
			position = p;
		
			UpdateObjectName();
		}
	}
	
	public	float positionY {
		get { return position.y; }
		set {
			Vector3 p = position;
			p.y = value;
			position = p;
		
			UpdateObjectName();
		}
	}
	
	public	void SetLevelNum(int i) {
		// Same rule as the setters: only a new level triggers a redraw.
		if (level != i) {
			level = i;
			isUpdated = false;
		}
	}
	
	private void UpdateObjectName() {
		string objectName = "STAGE";
		objectName = objectName + "[" + level.ToString() + "]" + parent.ToString();
		this.transform.name = objectName;
	}
}
