/*
 * Builds one page of the stage map: a gate plus Define.STAGE_COUNT stage buttons laid out from the
 * POSITION table. Instantiate loads the prefab and stores the page data. Start adds the cell to
 * the parent UIGrid and creates the gate and the buttons over two frames, and a single pass in
 * Update then places and numbers them. Until that pass sets update, the query and update methods
 * return false or zero, or do nothing, so callers may poll before setup ends.
 */
using UnityEngine;
using System.Collections;

public class StageCell : MonoBehaviour, IButtonConfig {
	private static readonly string[] BG_NAMES = new string[] {
		"bgSTAGE-HEADER",
		"bgSTAGE-CELL",
		"bgSTAGE-FOOTER",
		"bgSTAGE-MAP",
	};
	
	private static readonly int BASE_X = 40;
	private static readonly int BASE_Y = 14;
	private static readonly int OFFSET_X = -10;
	private static readonly int OFFSET_Y = 0;
	
	/// <summary>
	/// One row per button index, so STAGE_COUNT must not exceed 12. With the offsets above, the
	/// rows sit at y 42, 14, -14 and -42, and alternate rows are shifted 20 units: the first row is
	/// at x -50, -10 and 30, the second at -30, 10 and 50.
	/// </summary>
	private static readonly int[][] POSITION = new int[][] {
		new int[] { OFFSET_X-BASE_X, OFFSET_Y+BASE_Y*3 },
		new int[] { OFFSET_X,        OFFSET_Y+BASE_Y*3 },
		new int[] { OFFSET_X+BASE_X, OFFSET_Y+BASE_Y*3 },
		new int[] { -OFFSET_X-BASE_X, OFFSET_Y+BASE_Y*1 },
		new int[] { -OFFSET_X,        OFFSET_Y+BASE_Y*1 },
		new int[] { -OFFSET_X+BASE_X, OFFSET_Y+BASE_Y*1 },
		new int[] { OFFSET_X-BASE_X, OFFSET_Y-BASE_Y*1 },
		new int[] { OFFSET_X,        OFFSET_Y-BASE_Y*1 },
		new int[] { OFFSET_X+BASE_X, OFFSET_Y-BASE_Y*1 },
		new int[] { -OFFSET_X-BASE_X, OFFSET_Y-BASE_Y*3 },
		new int[] { -OFFSET_X,        OFFSET_Y-BASE_Y*3 },
		new int[] { -OFFSET_X+BASE_X, OFFSET_Y-BASE_Y*3 },
	};
	
	public Collider collider;
	public UISprite bgSprite;
	public UISprite titleSprite;
	public UILabel  titleLabel;
	public UILabel  flavorLabel;
	public UILabel  pageLabel;
 	public GameObject buttonView;
	
	private Transform parent;
	private int hash;
	private int mapNO;
	private int mapMAX;
	private Consts.StageBGType type;
	private int star;
	private int need;
	private bool stage;
	
	private StageGate gate;
	private StageSelect[] stages;
	
	private bool initialized = false;
	public  bool Initialized {
		get { return initialized; }
	}
	
	private bool update;
	
	private bool select;

	/// <summary>
	/// Becomes true on the first touched stage and never reverts; it switches the title to its SHOW
	/// text.
	/// </summary>
	private bool canShowMap;

	public static GameObject Instantiate(GameObject parent, int hash, Consts.StageBGType type,
			int page, int max, int star, int need, bool stage)
	{
		GameObject gameObject = (GameObject)GameObject.Instantiate(Resources.Load("StageCell"));
    	StageCell cell = gameObject.GetComponent<StageCell>();
    	cell.parent = parent.transform;
    	cell.hash = hash;
    	cell.mapNO = page;
    	cell.mapMAX = max;
    	cell.type = type;
    	cell.star = star;
    	cell.need = need;
    	cell.stage = stage;
    	return gameObject;
	}

	IEnumerator Start () {
		this.transform.localScale = Vector3.one;
		this.transform.localPosition = Vector3.zero;
		parent.GetComponent<UIGrid>().AddChild(this.transform);
		parent.GetComponent<UIGrid>().Reposition();
		UpdateCell();
		UpdateLabel();
		
		update = false;
		
		select = false;
		
		initialized = false;
		
		int depth = 1;
		
		GameObject gateObject = StageGate.Instantiate(buttonView, depth+10, hash);
		gate = gateObject.GetComponentInChildren<StageGate>();
		
		// The gate and the buttons are created on separate frames, and initialized is set only
		// after the second yield, so Update never reads stages before the array is filled.
		yield return null; // 1
		
		stages = new StageSelect[Define.STAGE_COUNT];
		for (int i = 0; i < Define.STAGE_COUNT; i++) {
			GameObject buttonObject = StageSelect.Instantiate(buttonView, depth);
			stages[i] = buttonObject.GetComponentInChildren<StageSelect>();
		}
		
		yield return null; // 2

		initialized = true;
	}
	
	void Update () {
		if (initialized && !update) {
			for (int i = 0; i < stages.Length; i++) {
				stages[i].positionX = POSITION[i][0];
				stages[i].positionY = POSITION[i][1];
				// Numbers are shown from 1, e.g. the first button of page 0 shows 1.
				stages[i].SetLevelNum(level(i)+1);
			}
			
			gate.SetMissionNum(mapNO);
			gate.positionX = 0;
			gate.positionY = OFFSET_Y;
			// Pushes the counts given to Instantiate into the gate now that the gate exists.
			SetGateNum(star, need, stage);
			
			update = true;
		}
	}

	public	void OnRelease(Consts.ButtonCategory category, Consts.ButtonType type) {
		lock (this) {
			switch (category) {
			}
		}
	}
	
	public	bool isSelected(int i) {
		if (update == false) {
			return false;
		}
		if (stages == null) {
			return false;
		}
		if (stages.Length <= i) {
			return false;
		}
		return stages[i].isSelected;
	}
	
	public	bool isGateSelected() {
		if (update == false) {
			return false;
		}
		if (gate == null) {
			return false;
		}
		return gate.isSelected;
	}
	
	/// <summary>
	/// Forwards touch and rate to one button, which redraws itself only when a value changes;
	/// indices outside the array are ignored.
	/// </summary>
	public	void UpdateStageSelect(int i, bool touch, int rate) {
		if (update == false) {
			return;
		}
		if (stages == null) {
			return;
		}
		if (stages.Length <= i) {
			return;
		}
		stages[i].touch = touch;
		stages[i].rate = rate;
		
		if (canShowMap == false) {
			if (touch == true) {
				canShowMap = true;
				UpdateLabel();
			}
		}
	}
	
	public	int level(int i) {
		// Stage index across all pages: page 2, button 3 gives 2 * STAGE_COUNT + 3.
		return mapNO * Define.STAGE_COUNT + i;
	}
	
	public	int stageLength {
		get { return update == true ? stages.Length : 0; }
	}
	
	public	int page {
		get { return mapNO; }
	}
	
	public	IEnumerator UnlockGate() {
		Debug.Log("UnlockGate()");
		// Waits for the gate's fade-out to finish before deactivating it.
		yield return StartCoroutine(gate.anim.FADEOUT());

		if (gate != null) {
			gate.SetActive(false);
		}
	}

	public	void SetGateNum(int star, int need, bool stage) {
		if (gate != null) {
			gate.SetGateNum(star, need, stage);
		}
	}
	
	private void UpdateCell() {
		UpdateObjectName();
	}
	
	private void UpdateLabel() {
		string titleText = (canShowMap == false) ? "WORK-MISSION-HIDE" : "WORK-MISSION-SHOW";
		titleText = Utility.LocalizeText(titleText);
		
		// Both labels get the same text, formatted with the 1-based page number, so page 0 reads
		// as 1.
		titleLabel.text = pageLabel.text = string.Format(titleText, mapNO+1);
	}
	
	private void UpdateObjectName() {
		string objectName = "STAGECELL";
		objectName = objectName + "[" + mapNO.ToString() + "] - " + type.ToString();
		this.transform.name = objectName;
	}
}
