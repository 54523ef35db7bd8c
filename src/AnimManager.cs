using UnityEngine;
using System.Collections;

/// <summary>
/// The screen-part animations the game plays by name, the popups' (indexed by PopupCategory)
/// and the alert's.
/// </summary>
public class AnimManager : MonoBehaviour {

	public Anim bg;
	public Anim game;
	public Anim info;
	public Anim info2;
	public Anim letter;
	public Anim message;
	public Anim result;
	public Anim shop;
	public Anim showstatus;
	public Anim statusarrow;
	public Anim tutorial;
	public Anim burstmax;
	public Anim[] popups;

	/// <summary>
	/// Popups scale in and out.
	/// </summary>
	public IEnumerator PopupAnim( Consts.PopupCategory category, bool isIn )
	{
		Anim anim = popups[(int)category];
		yield return isIn ? anim.SCALEIN() : anim.SCALEOUT();
	}

	/// <summary>
	/// BURSTMAX is the only alert; it slides in and out.
	/// </summary>
	public IEnumerator AlertAnim( Consts.ViewCategory category, bool isIn )
	{
		if( category == Consts.ViewCategory.BURSTMAX )
		{
			yield return isIn ? burstmax.IN() : burstmax.OUT();
		}
	}
}
