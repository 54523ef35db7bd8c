/*
 * Keeps the state of the music and the last effect in properties rather than driving audio. Every
 * music call sets bgm, clears paused and resets pitch to 1, and every effect call sets se.
 * PlayGame and PlayRegi defer their change through a coroutine, so their state changes only after
 * the delay, and they need this component's GameObject to be active. PitchBGM is the only way to
 * change pitch, and any later track resets it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Music and sound effects. There is no audio device: it keeps the music playing (name, paused,
/// pitch) and the last effect, and logs each as "SOUND ...".
/// </summary>
public class SoundManager : MonoBehaviour {

	const float PINCH_PITCH = 1.2F;

	public string bgm { get; private set; }
	public bool paused { get; private set; }
	public float pitch { get; private set; } = 1F;
	public string se { get; private set; }

	void BGM( string name )
	{
		bgm = name;
		paused = false;
		pitch = 1F;
		Debug.Log( "SOUND BGM " + name );
	}

	void SE( string name )
	{
		se = name;
		Debug.Log( "SOUND SE " + name );
	}

	IEnumerator Delay( float delay, System.Action play )
	{
		yield return new WaitForSeconds( delay );
		play();
	}

	public void PlayTitle() { BGM( "TITLE" ); }
	public void PlayShop() { BGM( "SHOP" ); }
	public void PlayResult() { BGM( "RESULT" ); }
	public void PlayClear() { BGM( "CLEAR" ); }
	public void PlayMission() { BGM( "MISSION" ); }

	public void PlayGame( Consts.GameMode mode, float delay )
	{
		// The track name is built from the captured mode when the delay ends, as "GAME-" followed
		// by the enum member's name. Two quick calls start two coroutines, and the one that
		// finishes last sets bgm.
		StartCoroutine( Delay( delay, () => BGM( "GAME-" + mode ) ) );
	}

	public void PlayRegi( float delay )
	{
		StartCoroutine( Delay( delay, () => SE( "REGI" ) ) );
	}

	public void PlayBell() { SE( "BELL" ); }
	public void PlayCancel() { SE( "CANCEL" ); }
	public void PlayEquipOFF() { SE( "EQUIPOFF" ); }
	public void PlayEquipON() { SE( "EQUIPON" ); }
	public void PlayOK() { SE( "OK" ); }
	public void PlayPaperIN() { SE( "PAPERIN" ); }
	public void PlayPaperOUT() { SE( "PAPEROUT" ); }
	public void PlayPaused() { SE( "PAUSED" ); }
	public void PlayReturned() { SE( "RETURNED" ); }
	public void PlaySelect() { SE( "SELECT" ); }
	public void PlaySpecial() { SE( "SPECIAL" ); }
	public void PlaySwithing() { SE( "SWITHING" ); }
	public void PlayTough() { SE( "TOUGH" ); }

	public void PauseBGM()
	{
		// Nothing checks that music is set. With no track, the flag is still set and the log line
		// ends without a name.
		paused = true;
		Debug.Log( "SOUND PAUSE " + bgm );
	}

	public void ResumeBGM()
	{
		paused = false;
		Debug.Log( "SOUND RESUME " + bgm );
	}

	public void StopBGM()
	{
		Debug.Log( "SOUND STOP " + bgm );
		// paused and pitch keep their values after a stop until the next music call resets them.
		bgm = null;
	}

	/// <summary>
	/// The music speeds up while the battery is in a pinch.
	/// </summary>
	public void PitchBGM( bool pinch )
	{
		float p = pinch ? PINCH_PITCH : 1F;
		// Logging happens only on a change, so calling this every frame with the same flag logs
		// once: true, true, false logs "SOUND PITCH 1.2", then "SOUND PITCH 1".
		if( pitch != p )
		{
			pitch = p;
			Debug.Log( "SOUND PITCH " + p );
		}
	}
}
