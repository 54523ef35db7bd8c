using UnityEngine;

/// <summary>
/// A burst effect: confetti (the mission-clear celebration) or rock fragments. It stays until
/// Remove.
/// </summary>
public class BreakEffect : MonoBehaviour {

	public UISprite sprite;

	public static GameObject Instantiate( GameObject parent, bool isConfetti )
	{
		GameObject ret = Utility.InstantiateUnder( "BreakEffect", parent );
		ret.GetComponent<BreakEffect>().sprite.spriteName = isConfetti ? "EFFECT-CONFETTI" : "EFFECT-BREAK";
		return ret;
	}

	public void Remove()
	{
		Destroy( gameObject );
	}
}
