using UnityEngine;

/// <summary>
/// The player's mining automaton: its sprite follows the character and the status.
/// </summary>
public class Automata : MonoBehaviour {

	public UISprite sprite;
	public UIAtlas atlas;
	/// <summary>
	/// Battery charge a plain charge rock gives.
	/// </summary>
	public float charge = 10f;
	/// <summary>
	/// Seconds between two battery consumption ticks.
	/// </summary>
	public float mileage = 1f;

	Consts.AutomataStatus _status;
	Character _character;

	public static GameObject Instantiate( GameObject parent )
	{
		GameObject ret = Utility.InstantiateUnder( "Automata", parent );
		Automata script = ret.GetComponent<Automata>();
		script.sprite.atlas = script.atlas;
		return ret;
	}

	/// <summary>
	/// The character must be set before the status.
	/// </summary>
	public Consts.AutomataStatus status
	{
		get { return _status; }
		set
		{
			_status = value;
			sprite.spriteName = name( value );
		}
	}

	public Character character
	{
		get { return _character; }
		set
		{
			_character = value;
			sprite.spriteName = name( _status );
		}
	}

	/// <summary>
	/// The sprite of the current character in a status, e.g. "AUTOMATA-01-MINE".
	/// </summary>
	public new string name( Consts.AutomataStatus status )
	{
		return "AUTOMATA-" + _character.id.ToString( "00" ) + "-" + status;
	}
}
