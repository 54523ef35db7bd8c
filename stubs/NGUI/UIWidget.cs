// Stand-in for NGUI's widgets and panels: they keep the state the game sets (nothing is drawn).
using UnityEngine;

// Common base of widgets and panels, so a TweenAlpha can fade either.
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public int width = 100;
	public int height = 100;
	public int depth;
	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// The panel that draws this widget: the nearest UIPanel on itself or a parent.
	public UIPanel CreatePanel()
	{
		for (Transform t = transform; t != null; t = t.parent) {
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p;
		}
		return null;
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIPanel : UIRect
{
	public float width;
	public float height;

	public override float alpha { get; set; } = 1f;

	// Sets the clip rectangle; only its size is kept (the game always passes origin 0,0).
	public void SetRect(float x, float y, float w, float h)
	{
		width = w;
		height = h;
	}
}

public class UIAtlas : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
}
