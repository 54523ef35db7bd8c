/*
 * Shows a mission gate with a star-versus-need counter and reports presses on it. Instantiate
 * stores parent, depth and hash. Start parents the object and creates Define.NUM_MAX_DIGIT_GATE
 * digit objects and a button. Update redraws the counter once each time SetMissionNum or
 * SetGateNum clears isUpdated. SetMissionNum also hides the gate when Utility.Has returns true for
 * this hash and mission.
 */
using UnityEngine;

public class StageGate : MonoBehaviour, IButtonConfig {
	public UISprite sprite;
	public GameObject numView;
	public GameObject buttonView;
	public Anim anim;
	public GameObject tap;
	public TweenScale tweenscale;
	
	private Transform parent;
	private int depth;
	private int hash;
	
	private int mission;
	
	private Num[] nums;
	
	private Button button;
	
	private bool isUpdated	= false;
	private bool _isSelected	= false;
	
	private Vector3 basePosition = Vector3.zero;
	private Vector3 baseScale = Vector3.one;
	
	private int star;
	private int need;
	private bool stage;
	
	public static GameObject Instantiate(GameObject parent, int depth, int hash) {
    	GameObject gameObject = (GameObject)GameObject.Instantiate(Resources.Load("StageGate"));
    	StageGate gate = gameObject.GetComponent<StageGate>();
    	gate.parent = parent.transform;
    	gate.depth = depth;
    	gate.hash = hash;
    	return gameObject;
	}
	
	private void Start() {
		transform.parent = parent;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		basePosition = transform.localPosition;

		// Update addresses digits up to index 5, so NUM_MAX_DIGIT_GATE must be at least 6.
		nums = new Num[Define.NUM_MAX_DIGIT_GATE];
		for (int i = 0; i < Define.NUM_MAX_DIGIT_GATE; i++) {
			GameObject gameObject = Num.Instantiate(numView, depth + 2);
			Num num = gameObject.GetComponentInChildren<Num>();
			nums[i] = num;
		}
		
		// The button sits one depth above the gate sprite and the digits two above it, so both
		// draw over the sprite.
		GameObject buttonObject = Button.Instantiate(this, buttonView, depth + 1);
		button = buttonObject.GetComponentInChildren<Button>();
		button.category = Consts.ButtonCategory.MISSION_WORK;
		button.type = Consts.ButtonType.MISSION_GATE;
		
		star = 0;
		need = 0;
		
		sprite.depth = depth;
		isUpdated	= false;
		_isSelected	= false;
		
		UpdateObjectName();
	}
	
	private	void Update() {
		if (isUpdated == false) {
			button.position = Vector3.zero;
			button.touch = true;
			
			int numTotal = 0;
			// Packs both values into one number, with star in the thousands and need in the units;
			// e.g. star 12 and need 30 give 12030, so need must stay below 1000 to keep clear of
			// star's digits.
			numTotal += star  * 1000;
			numTotal += need      * 1;

			Utility.UpdateNumsDigitM(ref nums, numTotal, Define.NUM_MAX_DIGIT_GATE-1, (int)Consts.FontSize.STAGE_SELECT, Consts.NumColor.WHITE);
			// Digit 0 and digit 3 are then overwritten with the rate and slash glyphs.
			nums[0].SetRate();
			nums[3].SetSlash();
			Utility.UpdateNumsPosition(ref nums, ref numView, true);
			
			for (int i = 4; i <= 5; i++) {
				nums[i].SetColor(Consts.NumColor.BRIGHTYELLOW);
			}
			for (int i = 1; i <= 2; i++) {
				// Entries 1 and 2 turn gold when star has reached need and ivory otherwise.
				nums[i].SetColor((star >= need) ? Consts.NumColor.GOLD : Consts.NumColor.IVORY);
			}
			
			// The tap hint and its scale tween run only when stage is set and star is at least
			// need.
			bool isStageOpen = stage && !(star < need);
			tap.SetActive(isStageOpen);
			tweenscale.enabled = isStageOpen;
			
			UpdateObjectName();
			
			isUpdated = true;
		}
	}

	public	void OnRelease(Consts.ButtonCategory category, Consts.ButtonType type) {
		lock (this) {
			switch (category) {
			case Consts.ButtonCategory.MISSION_WORK:
				switch (type) {
				case Consts.ButtonType.MISSION_GATE:
					_isSelected = true;
					break;
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Reading clears the flag, so each press is reported to only the first reader.
	/// </summary>
	public	bool isSelected {
		get {
			bool result = _isSelected;
			_isSelected = false;
			return result;
		}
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
	
	public	void SetMissionNum(int i) {
        isUpdated = false;
		
		mission = i;
		
		bool unlocked = false;
		if (Utility.Has(hash, mission) == true) {
			unlocked = true;
		}

    	SetActive(!unlocked);
	}
	
	public	bool IsActive() {
		return gameObject.activeSelf;
	}

	public	void SetActive(bool value) {
		gameObject.SetActive(value);
	}

	public	void SetGateNum(int star, int need, bool stage) {
		// A call with the same star and need as those stored changes nothing, stage included.
		if (this.star != star || this.need != need) {
			this.star = star;
			this.need = need;
			this.stage = stage;
			Debug.Log(string.Format("SetGateNum {0} / {1} - {2}", star, need, stage));
			isUpdated = false;
		}
	}
	
	private void UpdateObjectName() {
		string objectName = "MISSION-GATE";
		objectName = objectName + "[" + mission.ToString() + "]" + parent.ToString();
		this.transform.name = objectName;
	}
}
