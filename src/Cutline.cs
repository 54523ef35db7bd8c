using UnityEngine;

/// <summary>
/// A line across the field that scrolls with the ground; the endless one carries the best-depth
/// record.
/// </summary>
public class Cutline : MonoBehaviour {

	public UISprite line;
	public UILabel record;

	public static GameObject Instantiate( GameObject parent, Consts.CutlineType type )
	{
		GameObject ret = Utility.InstantiateUnder( "Cutline", parent );
		ret.GetComponent<Cutline>().line.spriteName = "CUTLINE-" + type;
		return ret;
	}

	/// <summary>
	/// Back to the start position, with no record shown.
	/// </summary>
	public void Init()
	{
		transform.localPosition = Vector3.zero;
		record.gameObject.SetActive( false );
	}

	public void Move( float dy )
	{
		Vector3 pos = transform.localPosition;
		pos.y += dy;
		transform.localPosition = pos;
	}

	/// <summary>
	/// Turns with the field. The record text gets the same angles again, which undoes each of the
	/// 180-degree turns used (the mirroring that reverse asks for included), so it always reads
	/// upright.
	/// </summary>
	public void Rotation( bool reverse, Vector3 euler )
	{
		transform.localEulerAngles = euler;
		record.transform.localEulerAngles = euler;
	}

	/// <summary>
	/// Shows the best depth; -1 (no record) hides it.
	/// </summary>
	public void SetRecord( int depth )
	{
		record.text = depth.ToString();
		record.gameObject.SetActive( depth >= 0 );
	}
}
