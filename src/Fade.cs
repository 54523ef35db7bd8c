using UnityEngine;
using System.Collections;

/// <summary>
/// A full-screen sprite that covers the screen: FadeOut darkens to black, FadeIn clears it,
/// FlashIn clears a white flash.
/// </summary>
public class Fade : MonoBehaviour {

	static readonly float FADE_TIME = 0.3f;
	static readonly float FLASH_TIME = 0.5f;

	public UISprite sprite;

	/// <summary>
	/// Starts black at the given alpha (1 covers the screen, 0 clears it).
	/// </summary>
	public void Init( int alpha )
	{
		Show( Color.black, alpha );
	}

	public IEnumerator FadeIn()
	{
		return Run( Color.black, 1f, 0f, FADE_TIME );
	}

	public IEnumerator FadeOut()
	{
		return Run( Color.black, 0f, 1f, FADE_TIME );
	}

	public IEnumerator FlashIn()
	{
		return Run( Color.white, 1f, 0f, FLASH_TIME );
	}

	IEnumerator Run( Color color, float from, float to, float time )
	{
		for( float t = 0f; t < time; t += Time.deltaTime )
		{
			Show( color, from + (to - from) * t / time );
			yield return null;
		}
		Show( color, to );
	}

	/// <summary>
	/// A clear sprite is hidden.
	/// </summary>
	void Show( Color color, float alpha )
	{
		sprite.color = color;
		sprite.alpha = alpha;
		sprite.gameObject.SetActive( alpha > 0f );
	}
}
