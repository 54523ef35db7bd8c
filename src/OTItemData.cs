/*
 * Shows one one-time item tile with a locked state and a three-digit count drawn with pooled Num
 * sprites. Instantiate loads the prefab and records the parent. Start attaches the tile to that
 * parent and creates the digits under numView. SetData only records changes and raises a flag, and
 * Update applies them on the next frame after Start has built the digits.
 */
using UnityEngine;

public class OTItemData : MonoBehaviour {

	/// <summary>
	/// Indexed by the item type given to SetData; a type outside 0 to 5 throws when Update applies
	/// it.
	/// </summary>
	private static readonly string[] NAMES = {"GAMEINFO-ICON-ONETIME00","GAMEINFO-ICON-ONETIME01","GAMEINFO-ICON-ONETIME02","GAMEINFO-ICON-ONETIME03","GAMEINFO-ICON-ONETIME04","GAMEINFO-ICON-ONETIME05"};
	
	private static readonly int OTI_DIGIT = 3;

	public CustomUIToggle toggle;
	public UISprite locked;
	public UISprite sprite;
	public UISprite check;
	public GameObject numView;
	public GameObject showView;

	Transform parent;
	Num[] nums;

	/// <summary>
	/// -1 makes the first SetData call always differ, so the tile is drawn at least once.
	/// </summary>
	int _type = -1;
	int _num;
	bool _isLocked;
	bool update;

	public static GameObject Instantiate( GameObject parent )
	{
		Object obj = Resources.Load( "OTItemData" );
		GameObject ret = (GameObject)GameObject.Instantiate( obj );
		OTItemData script = ret.GetComponent<OTItemData>();
		script.parent = parent.transform;
		return ret;
	}
	void Start()
	{
		transform.parent = parent;
		transform.localScale = Vector3.one;

		int depth = sprite.depth;
		nums = new Num[OTI_DIGIT];
		for( int i = 0; i < OTI_DIGIT; i++ )
		{
			// The digits are drawn one depth above the tile sprite so they render over it.
			GameObject obj = Num.Instantiate( numView, depth + 1 );
			Num script = obj.GetComponentInChildren<Num>();
			nums[i] = script;
		}
		UpdateObjectName();
	}

	void Update()
	{
		if( update )
		{
			update = false;
			sprite.spriteName = NAMES[_type];
			Utility.UpdateNumsDigitS( ref nums, _num, OTI_DIGIT, (int)Consts.NumType.XSMALL, Consts.NumColor.WHITE );
			// This runs after the digit update, so slot 0 ends up showing the gem icon instead of
			// a digit.
			nums[0].SetIconGem( Consts.RockType.ORICHALCUM );
			Utility.UpdateNumsPosition( ref nums, ref numView, true, 0, -2);
			locked.gameObject.SetActive( _isLocked );
			showView.SetActive( !_isLocked );
			UpdateObjectName();
		}
	}

	public void SetData( int type, int num, bool isLocked )
	{
		if( _type != type || _num != num || _isLocked != isLocked )
		{
			_type = type;
			_num = num;
			_isLocked = isLocked;
			update = true;
		}
	}
	void UpdateObjectName()
	{
		name = "ONETIMEITEM " + _type;
	}
}
