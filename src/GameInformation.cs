using UnityEngine;

/// <summary>
/// The play-field state icons: anti-gravity, reverse and panic, each shown while it is in effect.
/// </summary>
public class GameInformation : MonoBehaviour {

	public UISprite antigrav;
	public UISprite reverse;
	public UISprite panic;

	public void SwitchRotation( bool isAntiGrav, bool isReverse, bool isPanic )
	{
		Show( antigrav, "GAMEINFO-ICON-ANTIGRAV", isAntiGrav );
		Show( reverse, "GAMEINFO-ICON-REVERSE", isReverse );
		Show( panic, "GAMEINFO-ICON-PANIC", isPanic );
	}

	void Show( UISprite icon, string spriteName, bool flg )
	{
		icon.spriteName = spriteName;
		icon.gameObject.SetActive( flg );
	}
}
