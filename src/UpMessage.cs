using UnityEngine;
using System.Collections;

/// <summary>
/// A number that floats away from where something was gained (score, gems, charge) and then
/// removes itself.
/// </summary>
public class UpMessage : MonoBehaviour {

	/// <summary>
	/// Digit slots; slot 0 becomes the plus sign when the message has one.
	/// </summary>
	static readonly int DIGIT = 8;
	static readonly float LIFE_TIME = 1f;
	static readonly float MOVE_Y = 30f;

	public GameObject numView;
	public UISprite bonus;

	int depth;
	bool hasSign;
	Num[] nums;

	public static GameObject Instantiate( GameObject parent, int depth, bool hasSign )
	{
		GameObject ret = Utility.InstantiateUnder( "UpMessage", parent );
		UpMessage script = ret.GetComponent<UpMessage>();
		script.depth = depth;
		script.hasSign = hasSign;
		return ret;
	}

	/// <summary>
	/// Draws e.g. "+120" and floats it up (down when isDown) for LIFE_TIME; isBonus adds the bonus
	/// mark.
	/// </summary>
	public void SetNum( int num, bool isDown, bool isBonus, Consts.NumColor color )
	{
		nums = new Num[DIGIT];
		for( int i = 0; i < DIGIT; i++ )
		{
			nums[i] = Num.Instantiate( numView, depth ).GetComponentInChildren<Num>();
		}
		Utility.UpdateNumsDigitS( ref nums, num, DIGIT, 1, color );
		// Must follow UpdateNumsDigitS, which would otherwise overwrite the sign with a digit.
		if( hasSign )
		{
			nums[0].SetSPlus( color );
		}
		Utility.UpdateNumsPosition( ref nums, ref numView, false, 0, -2 );
		bonus.spriteName = "UPMESSAGE-BONUS";
		bonus.depth = depth;
		bonus.gameObject.SetActive( isBonus );
		StartCoroutine( Float( isDown ? -MOVE_Y : MOVE_Y ) );
	}

	IEnumerator Float( float dy )
	{
		Vector3 pos = transform.localPosition;
		for( float t = 0f; t < LIFE_TIME; t += Time.deltaTime )
		{
			transform.localPosition = pos + new Vector3( 0f, dy * t / LIFE_TIME, 0f );
			yield return null;
		}
		// The digits go back to Num's pool before the message is destroyed.
		for( int i = 0; i < DIGIT; i++ )
		{
			nums[i].Destroy();
		}
		Destroy( gameObject );
	}
}
