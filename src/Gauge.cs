using UnityEngine;

/// <summary>
/// A progress bar (mission progress, score rate): count out of max, drawn as the bar's width.
/// </summary>
public class Gauge : MonoBehaviour {

	static readonly int BAR_WIDTH = 200;

	public UISprite bar;

	public int count { get; private set; }
	public int max { get; private set; }

	/// <summary>
	/// 0 to 1; 0 while no max is set.
	/// </summary>
	public float amount
	{
		get { return max > 0 ? (float)count / max : 0f; }
	}

	public void Add( int num )
	{
		Current( count + num );
	}

	/// <summary>
	/// Sets the count, capped at max.
	/// </summary>
	public void Current( int num )
	{
		count = num < max ? num : max;
		bar.width = (int)(BAR_WIDTH * amount);
	}

	public void ResetGauge()
	{
		Current( 0 );
	}

	public void SetGaugeMax( int value )
	{
		max = value;
		Current( count );
	}

	public void SetGaugeMax( long value )
	{
		SetGaugeMax( (int)value );
	}

	/// <summary>
	/// Gem missions take their gem's colour; the others are white.
	/// </summary>
	public void SetMissionColor( Consts.MissionType type )
	{
		switch( type )
		{
		case Consts.MissionType.RUBY:
			bar.color = Utility.RGBColor( 255, 64, 64 );
			break;
		case Consts.MissionType.EMERALD:
			bar.color = Utility.RGBColor( 64, 255, 64 );
			break;
		case Consts.MissionType.SAPPHIRE:
			bar.color = Utility.RGBColor( 64, 128, 255 );
			break;
		case Consts.MissionType.ORICHALCUM:
			bar.color = Utility.RGBColor( 247, 232, 172 );
			break;
		default:
			bar.color = Utility.RGBColor( 255, 255, 255 );
			break;
		}
	}
}
