using UnityEngine;

/// <summary>
/// One tile of the scrolling ground; GameManager stacks the tiles downward and wraps them.
/// </summary>
public class BackGround : MonoBehaviour {

	public UISprite sprite;
	/// <summary>
	/// Height of one tile.
	/// </summary>
	public int height = 128;

	public static GameObject Instantiate( GameObject parent )
	{
		GameObject ret = Utility.InstantiateUnder( "BackGround", parent );
		return ret;
	}

	public float positionY
	{
		get { return transform.localPosition.y; }
		set
		{
			Vector3 pos = transform.localPosition;
			pos.y = value;
			transform.localPosition = pos;
		}
	}

	/// <summary>
	/// e.g. "BG-STONEWALL1".
	/// </summary>
	public Consts.BGType type
	{
		set { sprite.spriteName = "BG-" + value; }
	}
}
