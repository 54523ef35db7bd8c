// Stand-in for NGUI's tweens: while enabled, each frame moves a value from `from` to `to` over `duration`
// seconds, then stays at `to` and disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float factor;

	protected abstract void Apply(float f);

	public void ResetToBeginning()
	{
		factor = 0f;
		Apply(0f);
	}

	void Update()
	{
		factor = duration > 0f ? Mathf.Min(1f, factor + Time.deltaTime / duration) : 1f;
		Apply(factor);
		if (factor >= 1f) enabled = false;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void Apply(float f) { value = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void Apply(float f) { value = Vector3.Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
	// Euler angles
	public Vector3 from;
	public Vector3 to;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void Apply(float f) { value = Quaternion.Euler(Vector3.Lerp(from, to, f)); }
}

// Fades the UIWidget or UIPanel on the same object (nothing to fade: no effect, reads 1).
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get {
			UIRect r = GetComponent<UIRect>();
			return r != null ? r.alpha : 1f;
		}
		set {
			UIRect r = GetComponent<UIRect>();
			if (r != null) r.alpha = value;
		}
	}

	protected override void Apply(float f) { value = Mathf.Lerp(from, to, f); }
}
