using UnityEngine;

/// <summary>
/// A burst effect: confetti (the mission-clear celebration) or rock fragments. It stays until
/// Remove.
/// </summary>
public class BreakEffect : MonoBehaviour {

	public UISprite sprite;

	public static GameObject Instantiate( GameObject parent, bool isConfetti )
	{
		GameObject ret = (GameObject)GameObject.Instantiate( Resources.Load( "BreakEffect" ) );
		ret.transform.parent = parent.transform;
		ret.transform.localScale = Vector3.one;
		ret.transform.localPosition = Vector3.zero;
		ret.GetComponent<BreakEffect>().sprite.spriteName = isConfetti ? "EFFECT-CONFETTI" : "EFFECT-BREAK";
		return ret;
	}

	public void Remove()
	{
		Destroy( gameObject );
	}
}
