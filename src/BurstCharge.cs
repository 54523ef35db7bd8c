using UnityEngine;
using System.Collections;

/// <summary>
/// A spark that flies from the automaton to the burst meter when the meter gains a step.
/// </summary>
public class BurstCharge : MonoBehaviour {

	static readonly float MOVE_TIME = 0.3f;

	public UISprite sprite;

	Vector3 start;
	Vector3 target;

	public static GameObject Instantiate( GameObject parent, Vector3 start, Vector3 target, int depth )
	{
		GameObject ret = Utility.InstantiateUnder( "BurstCharge", parent );
		ret.transform.localPosition = start;
		BurstCharge script = ret.GetComponent<BurstCharge>();
		script.start = start;
		script.target = target;
		script.sprite.spriteName = "GAMEINFO-BURSTCHARGE";
		script.sprite.depth = depth;
		return ret;
	}

	/// <summary>
	/// Flies in a straight line over MOVE_TIME, then removes itself.
	/// </summary>
	public IEnumerator Move()
	{
		for( float t = 0f; t < MOVE_TIME; t += Time.deltaTime )
		{
			transform.localPosition = start + (target - start) * (t / MOVE_TIME);
			yield return null;
		}
		transform.localPosition = target;
		Destroy( gameObject );
	}
}
