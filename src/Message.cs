/*
 * Shows one of four end-of-play text sprites, picked by a message type, and keeps that type so
 * callers can later ask whether it was a death or a short.
 */
using UnityEngine;

public class Message : MonoBehaviour {

	public UISprite sprite;
	public static readonly string[] SPRITE_NAMES = {"TEXT-FINISH-SHORTED",
                                                    "TEXT-FINISH-DIED",
                                                    "TEXT-FINISH-CLEAR",
                                                    "TEXT-FINISH-BONUSTIME"};

	private Consts.MessType type;

	void Start () {
	
	}

	void Update () {
	
	}

	public void SetMessage( Consts.MessType type )
	{
		Debug.Log( "SetMessage" + type.ToString());
		this.type = type;
		// The enum value is used directly as an index, so the MessType order must match
		// SPRITE_NAMES; any value outside 0 to 3 throws IndexOutOfRangeException.
		sprite.spriteName = SPRITE_NAMES[(int)type];
	}
	
	public bool IsDied()
	{
		return type == Consts.MessType.DIED;
	}
	
	public bool IsShorted()
	{
		return type == Consts.MessType.SHORTED;
	}
}
