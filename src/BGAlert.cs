using UnityEngine;

/// <summary>
/// The red lamp over the field that lights up as the battery runs low.
/// </summary>
public class BGAlert : MonoBehaviour {

	/// <summary>
	/// The lamp is off at this charge and above; below it, it glows orange, then red from 10.
	/// </summary>
	static readonly int ALERT_COUNT = 20;
	static readonly float ALPHA_MAX = 0.5f;

	public UISprite lamp;

	public void SetColorByCurrent( int current )
	{
		// e.g. 15 gives orange at 0.125, 5 red at 0.375, 0 red at 0.5.
		lamp.color = current > 10 ? Utility.RGBColor( 255, 128, 0 ) : Utility.RGBColor( 255, 0, 0 );
		lamp.alpha = current >= ALERT_COUNT ? 0f : ALPHA_MAX * (ALERT_COUNT - current) / ALERT_COUNT;
	}
}
