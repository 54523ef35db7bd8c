using UnityEngine;
using System.Collections;

/// <summary>
/// One cell of the rock grid. GameManager fills the cell state (AddRock) and moves it between
/// cells (Copy); Update draws the state.
/// </summary>
public class Rock : MonoBehaviour {

	/// <summary>
	/// Break frames; the last one stays as the broken rock until a category is set.
	/// </summary>
	static readonly int BREAK_FRAMES = 3;

	public UISprite sprite;

	public Consts.RockType type;
	public int hardlv;
	// What the taps too weak to break it have worn off its hardness.
	public int wear;
	public bool treasure;
	public bool bonus;
	public bool seethrough;
	public bool rockfix;
	public bool reverse;
	public bool checkEquip;
	public int x;
	public int y;

	Consts.RockCategory _category;
	bool colliderActive = true;
	int breakFrame = -1;

	public static GameObject Instantiate( GameObject parent, int depth )
	{
		GameObject ret = Utility.InstantiateUnder( "Rock", parent );
		ret.GetComponent<Rock>().sprite.depth = depth;
		return ret;
	}

	/// <summary>
	/// Setting a category puts a new state in the cell: the break display ends, the collider is
	/// live again and nothing is worn.
	/// </summary>
	public Consts.RockCategory category
	{
		get { return _category; }
		set
		{
			_category = value;
			breakFrame = -1;
			colliderActive = true;
			wear = 0;
		}
	}

	public Vector3 position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	void Update()
	{
		// A mined or empty cell shows nothing. Hard rocks add their level, and a treasure is marked
		// only when the see-through enchant reveals it, e.g. "ROCK-RUBY-H2-TREASURE".
		bool shown = breakFrame >= 0 || HasRock();
		sprite.gameObject.SetActive( shown );
		if( breakFrame >= 0 )
		{
			sprite.spriteName = "ROCK-BREAK-" + breakFrame;
		}
		else if( shown )
		{
			sprite.spriteName = "ROCK-" + type + (hardlv > 0 ? "-H" + hardlv : "") + (seethrough ? "-TREASURE" : "");
		}
		// Mirrored while the field is reversed.
		sprite.transform.localEulerAngles = reverse ? new Vector3( 0f, 180f, 0f ) : Vector3.zero;
	}

	bool HasRock()
	{
		return _category != Consts.RockCategory.MINED && _category != Consts.RockCategory.EMPTY;
	}

	public bool isCollisionActive
	{
		get { return colliderActive && HasRock(); }
	}

	public void SetColliderActive( bool flg )
	{
		colliderActive = flg;
	}

	public bool IsCategoryDeath()
	{
		return _category == Consts.RockCategory.DEATH;
	}

	public bool IsRockTypeDrop()
	{
		return type == Consts.RockType.DROP;
	}

	/// <summary>
	/// Takes over another cell's state; the position stays this cell's.
	/// </summary>
	public void Copy( Rock rock )
	{
		category = rock.category;
		type = rock.type;
		hardlv = rock.hardlv;
		wear = rock.wear;
		treasure = rock.treasure;
		bonus = rock.bonus;
		seethrough = rock.seethrough;
		rockfix = rock.rockfix;
		reverse = rock.reverse;
		checkEquip = rock.checkEquip;
		x = rock.x;
		y = rock.y;
	}

	/// <summary>
	/// Plays the break frames (0.12 s, 0.06 s when special, shorter than the caller's ground
	/// move) and leaves the last, broken frame shown.
	/// </summary>
	public IEnumerator BreakOut( bool isSpecial )
	{
		for( breakFrame = 0; breakFrame < BREAK_FRAMES - 1; breakFrame++ )
		{
			yield return new WaitForSeconds( isSpecial ? 0.03f : 0.06f );
		}
	}
}
