/*
 * Plays paired in and out tweens (position, alpha, scale, rotation) on one object as coroutines.
 * Awake stores each tween's inspector duration in BaseDuration, so parameterless calls replay the
 * original length even after an overload with an explicit duration has changed it. Start records
 * the local transform for Reset, and the out-position endpoints as the base that the offset OUT
 * overloads add to. Each coroutine rewinds its tween, enables it, waits for its duration, snaps
 * the value to the end point and disables it, so a caller yielding on it resumes once the motion
 * has settled. A missing tween makes the matching coroutine end at once.
 */
using UnityEngine;
using System.Collections;

public class Anim : MonoBehaviour
{
	public TweenPosition tweenINPosition;
	public TweenPosition tweenOUTPosition;
	public TweenAlpha tweenINAlpha;
	public TweenAlpha tweenOUTAlpha;
	public TweenScale tweenINScale;
	public TweenScale tweenOUTScale;
	public TweenRotation tweenINRotation;
	public TweenRotation tweenOUTRotation;
	
	Vector3 BasePosition;
	Vector3 BaseRotation;
	Vector3 BaseScale;
	/// <summary>
	/// Original out-position endpoints, kept so offset calls always start from them. They stay zero
	/// when there is no out-position tween.
	/// </summary>
	Vector3 BasePositionF;
	Vector3 BasePositionT;
	
	/// <summary>
	/// Slot order: 0 in-position, 1 out-position, 2 in-alpha, 3 out-alpha, 4 in-scale, 5 out-scale,
	/// 6 in-rotation, 7 out-rotation. A slot for a missing tween stays 0.
	/// </summary>
	float[] BaseDuration;

	void Awake()
	{
		BaseDuration = new float[ 1 * 8/* Å~_ÕÌÊÞ */];
		for (int i = 0; i < BaseDuration.Length; i++) BaseDuration[i] = 0F;
		if (tweenINPosition != null) BaseDuration[0] = tweenINPosition.duration;
		if (tweenOUTPosition != null) BaseDuration[1] = tweenOUTPosition.duration;
		if (tweenINAlpha != null) BaseDuration[2] = tweenINAlpha.duration;
		if (tweenOUTAlpha != null) BaseDuration[3] = tweenOUTAlpha.duration;
		if (tweenINScale != null) BaseDuration[4] = tweenINScale.duration;
		if (tweenOUTScale != null) BaseDuration[5] = tweenOUTScale.duration;
		if (tweenINRotation != null) BaseDuration[6] = tweenINRotation.duration;
		if (tweenOUTRotation != null) BaseDuration[7] = tweenOUTRotation.duration;
	}

	void Start()
	{
		BasePosition = gameObject.transform.localPosition;
		BaseRotation = gameObject.transform.localEulerAngles;
		BaseScale = gameObject.transform.localScale;
		BasePositionF = Vector3.zero;
		BasePositionT = Vector3.zero;
		if (tweenOUTPosition != null) {
			BasePositionF = tweenOUTPosition.from;
			BasePositionT = tweenOUTPosition.to;
		}
	}

	// {½Ê}
	public Vector3 IN_TO()
	{
		// A missing tween returns zero, which callers cannot tell apart from a real zero endpoint.
		if (tweenINPosition == null) return Vector3.zero;
		return tweenINPosition.to;
	}

	// {½Ê}
	public Vector3 IN_FROM()
	{
		if (tweenINPosition == null) return Vector3.zero;
		return tweenINPosition.from;
	}

	public Vector3 ROTATEIN_TO()
	{
		if (tweenINRotation == null) return Vector3.zero;
		return tweenINRotation.to;
	}

	public Vector3 ROTATEIN_FROM()
	{
		if (tweenINRotation == null) return Vector3.zero;
		return tweenINRotation.from;
	}
	
	public IEnumerator IN()
	{
		if (tweenINPosition != null) {
			tweenINPosition.ResetToBeginning();
			// Restores the stored duration, undoing any length left by IN(float).
			tweenINPosition.duration = BaseDuration[0];
			tweenINPosition.enabled = true;
			yield return new WaitForSeconds(tweenINPosition.duration);
			// Forces the exact end value, whatever frame the tween last landed on.
			tweenINPosition.value = tweenINPosition.to;
			// Disabling stops the tween so the next call restarts it from a clean state.
			tweenINPosition.enabled = false;
			yield break;
		}
	}

	public IEnumerator IN(float duration)
	{
		if (tweenINPosition != null) {
			tweenINPosition.ResetToBeginning();
			tweenINPosition.enabled = true;
			// This duration stays on the tween until a parameterless call restores
			// BaseDuration[0].
			tweenINPosition.duration = duration;
			yield return new WaitForSeconds(tweenINPosition.duration);
			tweenINPosition.value = tweenINPosition.to;
			tweenINPosition.enabled = false;
			yield break;
		}
	}

	public IEnumerator OUT()
	{
		if (tweenOUTPosition != null) {
			tweenOUTPosition.ResetToBeginning();
			tweenOUTPosition.duration = BaseDuration[1];
			tweenOUTPosition.enabled = true;
			yield return new WaitForSeconds(tweenOUTPosition.duration);
			tweenOUTPosition.value = tweenOUTPosition.to;
			tweenOUTPosition.enabled = false;
			yield break;
		}
	}
	
	public IEnumerator OUT(float duration)
	{
		if (tweenOUTPosition != null) {
			tweenOUTPosition.ResetToBeginning();
			tweenOUTPosition.duration = duration;
			tweenOUTPosition.enabled = true;
			yield return new WaitForSeconds(tweenOUTPosition.duration);
			tweenOUTPosition.value = tweenOUTPosition.to;
			tweenOUTPosition.enabled = false;
			yield break;
		}
	}

	public float OUTMoveY
	{
		get {
			// Vertical travel of the original out tween. For example, from y 0 to y -300 gives
			// 300, so the value is positive for downward motion.
			return BasePositionF.y - BasePositionT.y;
		}
	}

	public IEnumerator OUT(Vector3 positionF, Vector3 positionT)
	{
		if (tweenOUTPosition != null) {
			tweenOUTPosition.ResetToBeginning();
			// Offsets are added to the captured base rather than to the current from and to, which
			// this method overwrites, so repeated calls do not drift. For example, base
			// (0,0,0)→(0,-300,0) with both offsets (100,0,0) gives (100,0,0)→(100,-300,0).
			Vector3 from = BasePositionF, to = BasePositionT;
			from += positionF;
			to += positionT;
			tweenOUTPosition.from = from;
			tweenOUTPosition.to = to;
			tweenOUTPosition.duration = BaseDuration[1];
			tweenOUTPosition.enabled = true;
			yield return new WaitForSeconds(tweenOUTPosition.duration);
			tweenOUTPosition.value = tweenOUTPosition.to;
			tweenOUTPosition.enabled = false;
			yield break;
		}
	}

	public IEnumerator OUT(Vector3 position)
	{
		// The same offset for both ends shifts the whole path. Yielding on StartCoroutine waits
		// for the inner coroutine to finish.
		yield return StartCoroutine(OUT(position, position));
	}
	
	public IEnumerator OUT(Vector3 positionF, Vector3 positionT, float duration)
	{
		if (tweenOUTPosition != null) {
			tweenOUTPosition.ResetToBeginning();
			Vector3 from = BasePositionF, to = BasePositionT;
			from += positionF;
			to += positionT;
			tweenOUTPosition.from = from;
			tweenOUTPosition.to = to;
			tweenOUTPosition.duration = duration;
			tweenOUTPosition.enabled = true;
			yield return new WaitForSeconds(tweenOUTPosition.duration);
			tweenOUTPosition.value = tweenOUTPosition.to;
			tweenOUTPosition.enabled = false;
			yield break;
		}
	}
	
	public IEnumerator OUT(Vector3 position, float duration)
	{
		yield return StartCoroutine(OUT(position, position, duration));
	}

	public IEnumerator FADEIN()
	{
		yield return StartCoroutine(FADEIN(BaseDuration[2]));
	}

	public IEnumerator FADEIN(float duration)
	{
		if (tweenINAlpha != null) {
			tweenINAlpha.ResetToBeginning();
			tweenINAlpha.duration = duration;
			tweenINAlpha.enabled = true;
			yield return new WaitForSeconds(tweenINAlpha.duration);
			tweenINAlpha.value = tweenINAlpha.to;
			tweenINAlpha.enabled = false;
			yield break;
		}
	}
	
	public IEnumerator FADEOUT()
	{
		yield return StartCoroutine(FADEOUT(BaseDuration[3]));
	}
	
	public IEnumerator FADEOUT(float duration)
	{
		if (tweenOUTAlpha != null) {
			tweenOUTAlpha.ResetToBeginning();
			tweenOUTAlpha.duration = duration;
			tweenOUTAlpha.enabled = true;
			yield return new WaitForSeconds(tweenOUTAlpha.duration);
			tweenOUTAlpha.value = tweenOUTAlpha.to;
			tweenOUTAlpha.enabled = false;
			yield break;
		}
	}

	public IEnumerator SCALEIN()
	{
		if (tweenINScale != null) {
			tweenINScale.ResetToBeginning();
			tweenINScale.duration = BaseDuration[4];
			tweenINScale.enabled = true;
			yield return new WaitForSeconds(tweenINScale.duration);
			tweenINScale.value = tweenINScale.to;
			tweenINScale.enabled = false;
			yield break;
		}
	}
	
	public IEnumerator SCALEOUT()
	{
		yield return StartCoroutine(SCALEOUT(BaseDuration[5]));
	}
	
	public IEnumerator SCALEOUT(float duration)
	{
		if (tweenOUTScale != null) {
			tweenOUTScale.ResetToBeginning();
			tweenOUTScale.duration = duration;
			tweenOUTScale.enabled = true;
			yield return new WaitForSeconds(tweenOUTScale.duration);
			tweenOUTScale.value = tweenOUTScale.to;
			tweenOUTScale.enabled = false;
			yield break;
		}
	}
	
	public IEnumerator ROTATEIN()
	{
		if (tweenINRotation != null) {
			tweenINRotation.ResetToBeginning();
			tweenINRotation.duration = BaseDuration[6];
			tweenINRotation.enabled = true;
			yield return new WaitForSeconds(tweenINRotation.duration);
			// The rotation tween keeps Euler angles, but its value is a Quaternion, so the end
			// point is converted.
			tweenINRotation.value = Quaternion.Euler(tweenINRotation.to);
			tweenINRotation.enabled = false;
			yield break;
		}
	}
	
	public IEnumerator ROTATEOUT()
	{
		if (tweenOUTRotation != null) {
			tweenOUTRotation.ResetToBeginning();
			tweenOUTRotation.duration = BaseDuration[7];
			tweenOUTRotation.enabled = true;
			yield return new WaitForSeconds(tweenOUTRotation.duration);
			tweenOUTRotation.value = Quaternion.Euler(tweenOUTRotation.to);
			tweenOUTRotation.enabled = false;
			yield break;
		}
	}
	
	public float durationMoveOUT
	{
		// Returns the tween's current duration, which reflects the last explicit-duration OUT call
		// rather than BaseDuration[1].
		get {
			if (tweenOUTPosition != null) {
				return tweenOUTPosition.duration;
			}
			return 0F;
		}
	}

	/// <summary>
	/// Restores the position, rotation and scale captured in Start. Alpha and tween states are left
	/// as they are.
	/// </summary>
	public void Reset()
	{
		gameObject.transform.localPosition = BasePosition;
		gameObject.transform.localEulerAngles = BaseRotation;
		gameObject.transform.localScale = BaseScale;
	}

}
