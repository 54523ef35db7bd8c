using UnityEngine;

/// <summary>
/// The automaton's battery: play drains it, charge rocks refill it up to max; the gauge sprite
/// shows the level in tenths.
/// </summary>
public class Battery : MonoBehaviour {

	static readonly int GAUGE_STEPS = 10;

	public UISprite gauge;
	public bool isBonusTime;
	public bool isForceEmpty;

	float charge;

	public float max { get; private set; }

	/// <summary>
	/// Whole units left, rounded up, so 0.2 still counts as 1.
	/// </summary>
	public int count
	{
		get { return Mathf.CeilToInt( charge ); }
	}

	void Update()
	{
		// e.g. "GAMEINFO-MAIN-BATTERY-07" for 61-70 %, "-BONUS" during bonus time.
		// Empty until SetBatteryMax has given a max.
		int step = isForceEmpty || max <= 0f ? 0 : Mathf.CeilToInt( charge * GAUGE_STEPS / max );
		gauge.spriteName = "GAMEINFO-MAIN-BATTERY-" + (isBonusTime ? "BONUS" : step.ToString( "00" ));
	}

	public void SetBatteryMax( float value )
	{
		max = value;
		if( charge > max )
		{
			charge = max;
		}
	}

	public void Consume( float amount )
	{
		charge = charge > amount ? charge - amount : 0f;
	}

	public void Charge( float amount )
	{
		charge = charge + amount < max ? charge + amount : max;
	}

	public void ChargeFull()
	{
		charge = max;
	}

	public bool IsExhausted()
	{
		return charge <= 0f || isForceEmpty;
	}

	public bool IsPinch()
	{
		return charge <= max / 4f;
	}
}
