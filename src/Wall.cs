using UnityEngine;

/// <summary>
/// A collision cell; UpdateWall copies the matching rock's position into it every frame.
/// </summary>
public class Wall : MonoBehaviour {

	public static GameObject Instantiate( GameObject parent )
	{
		GameObject ret = (GameObject)GameObject.Instantiate( Resources.Load( "Wall" ) );
		ret.transform.parent = parent.transform;
		ret.transform.localScale = Vector3.one;
		ret.transform.localPosition = Vector3.zero;
		return ret;
	}

	public Vector3 position
	{
		set { transform.localPosition = value; }
	}
}
