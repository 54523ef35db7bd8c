using UnityEngine;
using System.Collections;

/// <summary>
/// The dark shadow behind a popup, faded in as the popup opens and out as it closes.
/// </summary>
public class FadeShadow : MonoBehaviour {

	static readonly float SHADOW_ALPHA = 0.5f;

	public UISprite shadow;

	/// <summary>
	/// Names the shadow after the popup it now lies behind, e.g. "SHADOW:PURCHASE".
	/// </summary>
	public void Init( PopupManager popup )
	{
		shadow.name = "SHADOW:" + popup.name;
	}

	public IEnumerator FADE( float time, bool isIn )
	{
		float from = isIn ? 0f : SHADOW_ALPHA;
		float to = isIn ? SHADOW_ALPHA : 0f;
		shadow.color = Color.black;
		shadow.gameObject.SetActive( true );
		for( float t = 0f; t < time; t += Time.deltaTime )
		{
			shadow.alpha = from + (to - from) * t / time;
			yield return null;
		}
		shadow.alpha = to;
		shadow.gameObject.SetActive( isIn );
	}
}
