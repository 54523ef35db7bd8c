/*
 * Shows one game-info icon as a button and reports presses on it. The two Instantiate overloads
 * set either the gem flags or the useNot setting before Start runs. Start parents the object, sets
 * the sprite and name, and adds a button. SwitchSprite changes the current flag and redraws.
 */
using UnityEngine;

public class StageInfo : MonoBehaviour, IButtonConfig {
	public UISprite sprite;
	public GameObject[] objects;
	public GameObject[] gems;
 	public GameObject buttonView;
 
	private Transform parent;
	private Consts.InfoType type;
	private bool useNot;
	private bool current;
	
	private bool[] gemflgs;
	
	private bool isUpdated		= false;
	private bool _isSelected	= false;
	
	private Button button;
	
	public static GameObject Instantiate(GameObject parent, Consts.InfoType type,
			bool[] gemflgs)
	{
		GameObject gameObject = (GameObject)GameObject.Instantiate(Resources.Load("StageInfo"));
    	StageInfo info = gameObject.GetComponent<StageInfo>();
    	info.parent = parent.transform;
    	info.type = type;
    	info.useNot = false;
    	info.current = false;
    	
    	// Always four flags: missing entries of the given array become false, and extra entries
    	// are dropped.
    	info.gemflgs = new bool[4];
    	
    	int length = gemflgs.Length;
    	for (int i = 0; i < 4; i++) {
    		info.gemflgs[i] = (length > i) ? gemflgs[i] : false;
    	}

    	return gameObject;
	}
	
	public static GameObject Instantiate(GameObject parent, Consts.InfoType type,
			int tough, bool useNot)
	{
		GameObject gameObject = (GameObject)GameObject.Instantiate(Resources.Load("StageInfo"));
    	StageInfo info = gameObject.GetComponent<StageInfo>();
    	info.parent = parent.transform;
    	info.type = type;
    	info.useNot = useNot;
    	info.current = false;
    	
    	info.gemflgs = new bool[4];
    	
    	return gameObject;
	}

	public	void Start () {
		this.transform.parent = parent;
		this.transform.localScale = Vector3.one;
		this.transform.localPosition = Vector3.zero;
		
		UpdateObjectStatus();
		
		// The button depth comes from the sprite's, so the button draws just above the icon.
		int depth = sprite.depth;
		
		GameObject buttonObject = Button.Instantiate(this, buttonView, depth + 1);
		button = buttonObject.GetComponentInChildren<Button>();
		button.category = Consts.ButtonCategory.QUAVOLIX_ICON;
		button.type = Consts.ButtonType.QUAVOLIX_INFORMATION;
		
		isUpdated	= false;
		_isSelected	= false;
	}
	
	private	void Update() {
		// isUpdated is never set to true here, so the button position and touch are reapplied
		// every frame.
		if (isUpdated == false) {
			button.position = Vector3.zero;
			button.touch = true;
		}
	}
	
	public	Consts.InfoType infotype {
		get { return type; }
	}
	
	public	void SwitchSprite(bool b) {
		current = b;
		UpdateObjectStatus();
	}
	
	private void UpdateObjectStatus() {
		string spriteName = "GAMEINFO-ICON-";
		spriteName = spriteName + type.ToString();
		// With useNot set and current false, the name gets a NOT suffix, e.g. GAMEINFO-ICON-GEMNOT
		// for type GEM; SwitchSprite(true) drops the suffix.
		if (useNot == true) {
			if (current == false) {
				spriteName = spriteName + "NOT";
			}
		}
		sprite.spriteName = spriteName;
		
		bool gem = type == Consts.InfoType.GEM;

		objects[0].SetActive(gem);
		
		if (gem) {
			// gemflgs is indexed by gem, so gems may hold at most four entries.
			for (int i = 0; i < gems.Length; i++) {
				gems[i].SetActive(gemflgs[i]);
			}
		}
		
		string objectName = "STAGEINFO " + type.ToString();
		this.transform.name = objectName;
	}

	public	void OnRelease(Consts.ButtonCategory category, Consts.ButtonType type) {
		lock (this) {
			switch (category) {
			case Consts.ButtonCategory.QUAVOLIX_ICON:
				switch (type) {
				case Consts.ButtonType.QUAVOLIX_INFORMATION:
					_isSelected = true;
					break;
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Read-and-clear: each press is returned as true once.
	/// </summary>
	public	bool isSelected {
		get {
			bool result = _isSelected;
			_isSelected = false;
			return result;
		}
	}
}
