using UnityEngine;

/// <summary>
/// The darkness over the field; it thickens with depth.
/// </summary>
public class Fog : MonoBehaviour {

	public UISprite sprite;

	public void SetAlpha( float alpha )
	{
		// Depth keeps growing, so the caller's value can pass 1.
		sprite.alpha = alpha < 0f ? 0f : alpha > 1f ? 1f : alpha;
	}
}
