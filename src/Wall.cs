using UnityEngine;

/// <summary>
/// A collision cell; UpdateWall copies the matching rock's position into it every frame.
/// </summary>
public class Wall : MonoBehaviour {

	public static GameObject Instantiate( GameObject parent )
	{
		GameObject ret = Utility.InstantiateUnder( "Wall", parent );
		return ret;
	}

	public Vector3 position
	{
		set { transform.localPosition = value; }
	}
}
