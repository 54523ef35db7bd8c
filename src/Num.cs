/*
 * Displays a single digit or icon sprite and recycles its GameObjects through a static pool shared
 * by every Num. Instantiate either takes an object from the pool or loads a new one from the "Num"
 * resource, then records the parent and depth. Init attaches the object to that parent and applies
 * the depth. Callers then use SetNum, or one of the SetIcon or Set helpers, to pick the sprite
 * name, size and color. Destroy returns the object to the pool instead of destroying it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Num : MonoBehaviour {

	public UISprite sprite;
	/// <summary>
	/// Indexed by the NumType value cast to int. Digit types get a digit appended to their entry.
	/// For types after PERCENT, the entry at PERCENT's position is used as a prefix and the enum
	/// member's name is added to it.
	/// </summary>
	public static readonly string[] SPRITE_NAMES = {"NUM-S-",
	                                                "NUM-M-",
	                                                "NUM-L-",
	                                                "NUM-XS-",
	                                                string.Empty,
	                                                "NUMICON-M-MINUS",
	                                                "NUMICON-M-PLUS",
	                                                "NUMICON-M-SLASH",
	                                                "NUMICON-M-RATE",
	                                                "NUMICON-S-PLUS",
													"NUMICON-S-MINUS",
													"NUMICON-S-TIMES",
													string.Empty,
													string.Empty,
													string.Empty,
	                                                "NUMICON-M-"};

	Transform parent;
	int depth;
	/// <summary>
	/// These start as sentinels that no real call passes, so the first SetNum never hits the
	/// unchanged-value early return.
	/// </summary>
	int _num = int.MinValue;
	Consts.NumType _type = Consts.NumType.MAX;
	Consts.NumColor _color = Consts.NumColor.EMPTY;

	/// <summary>
	/// Set by Instantiate and applied to the sprite in Init, after CreatePanel.
	/// </summary>
	int _depth = -1;

	static List<GameObject> poolObj = new List<GameObject>();
	/// <summary>
	/// The root is kept inactive, so every pooled child under it is hidden. When the root is null,
	/// the next Instantiate creates it again.
	/// </summary>
	static GameObject poolObjRoot = null;
	public static GameObject Instantiate( GameObject parent, int depth )
	{	
		if( poolObjRoot == null )
		{

			poolObjRoot = new GameObject( "POOL[Num]" );
			poolObjRoot.SetActive( false );
		}
		GameObject ret;
		bool isNew = false;
		if( poolObj.Count > 0 )
		{
			// Reuse is first-in first-out: the object returned earliest is taken from index 0.
			ret = poolObj[0];
			poolObj.RemoveAt(0);
			ret.SetActive(true);
		}
		else
		{
			isNew = true;
			Object obj = Resources.Load( "Num" );
			ret = (GameObject)GameObject.Instantiate( obj );
		}

		Num script = ret.GetComponent<Num>();
		script._depth = depth;
		script.parent = parent.transform;
		script.transform.name = "NUM-P:" + parent.name;
		// Unity runs Start only once per component, so a reused object would never initialise
		// itself again. Only a brand-new object may leave Init to its own Start. A reused object
		// also keeps its last _num, _type and _color, so a SetNum call with those same values
		// returns early.
		if( !isNew )
		{
			script.Init();
		}
		return ret;
	}

	void Start () {
		Init();
	}

	void Init()
	{
		// Attaching to the parent before resetting scale and position makes both local to the new
		// parent. Without this, a reused object would keep the offsets it had under the pool root.
		transform.parent = parent;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		UpdateObjectStatus();
		sprite.CreatePanel();
		sprite.depth = _depth;
	}

	public void SetNum( int num, Consts.NumType type )
	{
		SetNum( num, type, Consts.NumColor.WHITE );
	}

	public void SetNum( int num, Consts.NumType type, Consts.NumColor color )
	{
		// Skips all sprite work when number, type and color are unchanged. This matters because
		// callers may set the same value every frame.
		if( _num == num && _type == type && _color == color )
		{
			return;
		}
		this._num = num;
		this._type = type;
		this._color = color;
		string spriteName = string.Empty;
		// For types at or after NUM, the sprite name is set to string.Empty, and the size and
		// color stay as they were.
		if( type < Consts.NumType.NUM )
		{
			if( type > Consts.NumType.PERCENT )
			{
				spriteName = SPRITE_NAMES[(int)Consts.NumType.PERCENT] + type.ToString();
			}
			else
			{
				spriteName = SPRITE_NAMES[(int)type];
				// A digit is appended only for 0 to 9. SetIcon passes 99, and -1 marks an empty
				// slot; both leave the bare entry. For example, 7 with a digit type gives that
				// type's prefix followed by "7".
				if( num >= 0 && num <= 9) 
				{
					spriteName += _num.ToString();
				}
			}

			// These are fixed pixel sizes for each type. Any type not listed here keeps its
			// previous width and height.
			switch( type )
			{
			case Consts.NumType.SMALL:
				sprite.width = 8;
				sprite.height = 8;
				break;
				
			case Consts.NumType.MIDDLE:
				sprite.width = 8;
				sprite.height = 10;
				break;
				
			case Consts.NumType.LARGE:
				sprite.width = 10;
				sprite.height = 14;
				break;

			case Consts.NumType.XSMALL:
				sprite.width = 6;
				sprite.height = 8;
				break;
				
			case Consts.NumType.JEWELICON:
				sprite.width = 12;
				sprite.height = 10;
				break;
				
			case Consts.NumType.HYPHEN:
				sprite.width = 8;
				sprite.height = 4;
				break;

			case Consts.NumType.PLUS:
				sprite.width = 8;
				sprite.height = 8;
				break;
				
			case Consts.NumType.RATE:
				sprite.width = 10;
				sprite.height = 8;
				break;

			case Consts.NumType.SLASH:
				sprite.width = 8;
				sprite.height = 8;
				break;

			case Consts.NumType.S_PLUS:
				sprite.width = 8;
				sprite.height = 8;
				break;
				
			case Consts.NumType.S_MINUS:
				sprite.width = 8;
				sprite.height = 8;
				break;

			case Consts.NumType.S_TIMES:
				sprite.width = 8;
				sprite.height = 8;
				break;
				
			case Consts.NumType.DOLLAR:
				sprite.width = 10;
				sprite.height = 14;
				break;
				
			case Consts.NumType.LV:
				sprite.width = 14;
				sprite.height = 10;
				break;

			case Consts.NumType.PERCENT:
				sprite.width = 10;
				sprite.height = 10;
				break;

			case Consts.NumType.RUBY:
			case Consts.NumType.EMERALD:
			case Consts.NumType.SAPPHIRE:
			case Consts.NumType.DIAMOND:
			case Consts.NumType.TOPAZ:
			case Consts.NumType.GARNET:
			case Consts.NumType.ALEXANDRITE:
			case Consts.NumType.ORICHALCUM:
				sprite.width = 12;
				sprite.height = 10;
				break;
				
			}
			SetSpriteColor( color );
		}
		sprite.spriteName = spriteName;
		UpdateObjectStatus();
	}

	void SetSpriteColor( Consts.NumColor color )
	{
		// The sprite object is activated before the color switch, so a color set after EMPTY makes
		// the sprite visible again. A color that is not listed here stays active but keeps its
		// previous tint.
		sprite.gameObject.SetActive( true );
		switch( color )
		{

		case Consts.NumColor.LIGHTGRAY:
			sprite.color = Utility.RGBColor( 128, 128, 128 );
			break;
			
		case Consts.NumColor.WHITE:
			sprite.color = Utility.RGBColor( 255, 255, 255 );
			break;
			
		case Consts.NumColor.GRAY:
			sprite.color = Utility.RGBColor( 64, 64, 64 );
			break;

		case Consts.NumColor.RED:
			sprite.color = Utility.RGBColor( 255, 223, 223 );
			break;

		case Consts.NumColor.ORANGE:
			sprite.color = Utility.RGBColor( 255, 240, 223 );
			break;

		case Consts.NumColor.YELLOW:
			sprite.color = Utility.RGBColor( 232, 255, 48 ); 
			break;

		case Consts.NumColor.GREEN:
			sprite.color = Utility.RGBColor( 223, 255, 223 );
			break;

		case Consts.NumColor.BLUE:
			sprite.color = Utility.RGBColor( 223, 223, 255 );
			break;

		case Consts.NumColor.PURPLE:
			sprite.color = Utility.RGBColor( 255, 223, 255 );
			break;

		case Consts.NumColor.SILVER:
			sprite.color = Utility.RGBColor( 193, 225, 221 );
			break;

		case Consts.NumColor.GOLD:
			sprite.color = Utility.RGBColor( 247, 232, 172 );
			break;

		case Consts.NumColor.BRIGHTYELLOW:
			sprite.color = Utility.RGBColor( 255, 255, 0 );
			break;

		case Consts.NumColor.LIME:
			sprite.color = Utility.RGBColor( 181, 230, 29 );
			break;

		case Consts.NumColor.DARKRED:
			sprite.color = Utility.RGBColor( 255, 64, 64 );
			break;

		case Consts.NumColor.EMPTY:
			sprite.gameObject.SetActive( false );
			break;
		}
	}

	public void SetIcon( Consts.NumType icon )
	{
		// 99 is outside 0 to 9, so no digit is appended. As a result, the cache compares icons
		// only by type and color.
		SetNum( 99, icon, Consts.NumColor.WHITE );
	}

	public void SetIcon( Consts.NumType icon, Consts.NumColor color )
	{
		SetNum( 99, icon, color );
	}
	
	public void SetIconJewel()
	{
		SetIcon( Consts.NumType.JEWELICON );
	}

	public void SetIconGem( Consts.RockType type )
	{
		// Shifts the rock type's offset from GEM onto the NumType values counted from PERCENT. For
		// example, GEM+2 becomes PERCENT+2, and its sprite name is then built from the enum name.
		// This relies on both enums listing the gems in the same order.
		Consts.NumType icon = (Consts.NumType)((int)Consts.NumType.PERCENT + ((int)type - (int)Consts.RockType.GEM));
		SetIcon( icon );
	}
	
	public void SetHyphen()
	{
		SetIcon( Consts.NumType.HYPHEN );
	}

	public void SetPlus()
	{
		SetIcon( Consts.NumType.PLUS );
	}

	public void SetSlash()
	{
		SetIcon( Consts.NumType.SLASH );
	}

	public void SetRate()
	{
		SetIcon( Consts.NumType.RATE );
	}

	public void SetSPlus()
	{
		SetIcon( Consts.NumType.S_PLUS );
	}

	public void SetPlus( Consts.NumColor color )
	{
		SetIcon( Consts.NumType.PLUS, color );
	}

	public void SetSPlus( Consts.NumColor color )
	{
		SetIcon( Consts.NumType.S_PLUS, color );
	}

	public void SetSMinus( Consts.NumColor color )
	{
		SetIcon( Consts.NumType.S_MINUS, color );
	}

	public void SetSTimes()
	{
		SetIcon( Consts.NumType.S_TIMES );
	}

	public void SetColor( Consts.NumColor color )
	{
		SetSpriteColor( color );
	}

	public Vector3 position
	{
		get
		{
			return transform.localPosition;
		}
		set
		{
			transform.localPosition = value;
			UpdateObjectStatus();
		}
	}

	public float positionX
	{
		get
		{
			return position.x;
		}
		set
		{
			// Routed through the position setter, which renames the object.
			Vector3 pos = position;
			pos.x = value;
			position = pos;
			UpdateObjectStatus();
		}
	}

	public float positionY
	{
		get
		{
			return position.y;
		}
		set
		{
			Vector3 pos = position;
			pos.y = value;
			position = pos;
			UpdateObjectStatus();
		}
	}

	public bool IsEmpty()
	{
		// True only after SetNum was given -1. A Num that has never been set holds int.MinValue
		// and is not empty.
		return _num == -1;
	}

	public int width
	{
		get
		{
			return sprite.width;
		}
	}

	public int height
	{
		get
		{
			return sprite.height;
		}
	}

	/// <summary>
	/// The object is not destroyed. It is deactivated, moved under the pool root, tagged with a
	/// "POOL:" name prefix and queued for Instantiate to reuse. This needs poolObjRoot to exist,
	/// which Instantiate ensures.
	/// </summary>
	public void Destroy()
	{
		gameObject.SetActive( false );
		transform.parent = poolObjRoot.transform;
		gameObject.name = "POOL:" + gameObject.name;
		poolObj.Add( gameObject );
		poolObjRoot.name = "POOL[Num] count:" + poolObj.Count;
	}
	/// <summary>
	/// On real destruction a pooled object leaves the pool; once the last one has left, the root
	/// reference is dropped and the next Instantiate creates a new root.
	/// </summary>
	public void OnDestroy()
	{
		if( poolObj.Remove( gameObject ) && poolObj.Count <= 0 )
		{
			poolObjRoot = null;
		}
	}	


	void UpdateObjectStatus()
	{
		// The object name shows the current number, so the scene hierarchy reflects what each slot
		// holds.
		transform.name = "NUM[" + _num.ToString() + "]";
	}
}
