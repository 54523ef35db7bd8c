using UnityEngine;
using System.Collections;

/// <summary>
/// The announcement box: a localized line ("ANNOUNCE-" + type) placed by movetype, faded in and out.
/// </summary>
public class Announce : MonoBehaviour {

	public UISprite box;
	public UILabel label;
	public Anim anim;

	public bool showing;

	/// <summary>
	/// Counts Shows, so a Hide that a newer Show overtook leaves the box up.
	/// </summary>
	int shown;

	public bool active
	{
		set { gameObject.SetActive( value ); }
	}

	void Awake()
	{
		SetBox( false );
	}

	public IEnumerator Show( Consts.AnnounceType type )
	{
		return Show( type, 0 );
	}

	/// <summary>
	/// A larger movetype places the box further down (UNDER and 4 are the ones used).
	/// </summary>
	public IEnumerator Show( Consts.AnnounceType type, int movetype )
	{
		shown++;
		showing = true;
		label.text = Utility.LocalizeText( "ANNOUNCE-" + type );
		box.transform.localPosition = label.transform.localPosition = new Vector3( 0F, 60F - 30F * movetype, 0F );
		SetBox( true );
		yield return anim.FADEIN();
	}

	public IEnumerator Hide()
	{
		int n = shown;
		if( box.gameObject.activeSelf )
		{
			yield return anim.FADEOUT();
		}
		if( n == shown )
		{
			SetBox( false );
			showing = false;
		}
	}

	void SetBox( bool value )
	{
		box.gameObject.SetActive( value );
		label.gameObject.SetActive( value );
	}
}
