/*
 * Keeps a burst meter count between 0 and METER_MAX and shows it by picking the matching entry of
 * SPRITE_NAMES, while a charger sprite steps through empty, charge and push states. Callers raise
 * the count with AddMeter or ToFullMeter and then call UpdateMeter, whose Fade coroutine
 * crossfades an overlay sprite to the new level. The first time the meter is full after a Reset,
 * Fade also starts FadeInMessage. Reset must run before the meter is shown, because it clears the
 * once-only message flag and sets both sprites.
 */
using UnityEngine;
using System.Collections;

public class SpecialMeter : MonoBehaviour {
	/// <summary>
	/// Indexed by count, so it needs METER_MAX + 1 entries, one for each level from 0 to 5.
	/// </summary>
	public static readonly string[] SPRITE_NAMES = {
		"GAMEINFO-MAIN-BURSTGAUGE-00",
		"GAMEINFO-MAIN-BURSTGAUGE-01",
		"GAMEINFO-MAIN-BURSTGAUGE-02",
		"GAMEINFO-MAIN-BURSTGAUGE-03",
		"GAMEINFO-MAIN-BURSTGAUGE-04",
		"GAMEINFO-MAIN-BURSTGAUGE-05",
	};
	
	public static readonly string[] SPRITE_NAMES_CHARGER = {
		"GAMEINFO-MAIN-BURSTGAUGE-EMPTY",
		"GAMEINFO-MAIN-BURSTGAUGE-CHARGE",
		"GAMEINFO-MAIN-BURSTGAUGE-PUSH",
	};
	
	public	UISprite				spriteMeter;
	public	UISprite				spriteMeterFade;
	public	UISprite				spriteCharger;
	public	Anim					meterFade;
	public	GameObject				message;
	public	Anim[]					messageFades;
	public	UITweener[]				messageTweens;
	
	private static readonly int		METER_MAX = 5;
	
	private	int						count;
	private bool					trigger;
	
	/// <summary>
	/// Set once the full-meter message has been shown, so later full updates do not replay it until
	/// Reset clears it.
	/// </summary>
	private bool					showflg;
	
	void Start() {
		spriteMeterFade.gameObject.SetActive(false);
	}

	void Update() {
	}
	
	public	void AddMeter() {
		count++;
		if (METER_MAX < count) {
			count = METER_MAX;
		}
	}
	
	public	void ToFullMeter() {
		count = METER_MAX;
	}
	
	public	void UpdateMeter() {
		StartCoroutine(Fade());
	}
	
	public	void GameEnd() {
		TweenEnabled(false);
	}
	
	public bool IsFullMeter {
		get { return count == METER_MAX; }
	}

	public bool IsTrigger {
		get { return trigger; }
		set { trigger = value; }
	}
	
	/// <summary>
	/// A bonus of 7 is clamped to 5; with DEBUG_FULLBURST the count becomes 4, so a single AddMeter
	/// fills the meter.
	/// </summary>
	public	void Reset(int bonus) {
		count = bonus;
		trigger = false;
		showflg = false;
		
		if (METER_MAX < count) {
			count = METER_MAX;
		}
		if (Define.DEBUG_FULLBURST) {
			count = METER_MAX - 1;
		}
		
		spriteMeter.spriteName = SPRITE_NAMES[count];
		spriteCharger.spriteName = SPRITE_NAMES_CHARGER[0];
		
		TweenEnabled(false);
	}
	
	public	void ResetMessage() {
		message.gameObject.SetActive(false);
	}
	
	public	void TweenEnabled(bool enabled) {
		for (int i = 0; i < messageTweens.Length; i++) {
			if (enabled) {
    			messageTweens[i].ResetToBeginning();
			}
			messageTweens[i].enabled = enabled;
		}
	}
	
	/// <summary>
	/// Starts each enabled fade without waiting for it and returns after a fixed 0.2 seconds; while
	/// the message object is inactive, no fade starts.
	/// </summary>
	public	IEnumerator MessageFade(bool isFadeIN) {
		if (message.activeSelf) {
			for (int i = 0; i < messageFades.Length; i++) {
				if (messageFades[i].enabled) {
					if (isFadeIN) {
						StartCoroutine(messageFades[i].FADEIN());
					}
					else {
						StartCoroutine(messageFades[i].FADEOUT());
					}
				}
			}
		}
		yield return new WaitForSeconds(0.2f);
	}
	
	public	IEnumerator FadeInMessage() {
		Debug.Log("FadeInMessage");
		message.transform.localScale = Vector3.one;
		// Activated before MessageFade runs, because MessageFade skips every fade while the
		// message is inactive.
		message.gameObject.SetActive(true);
		spriteCharger.spriteName = SPRITE_NAMES_CHARGER[1];
		yield return StartCoroutine(MessageFade(true));
		// The tweens restart from their beginning only after the fade-in period.
		TweenEnabled(true);
	}
	
	public	IEnumerator FadeOutMessage() {
		Debug.Log("FadeOutMessage");
		// Not awaited, so the fade-out plays while Push runs, and the message is deactivated after
		// about 0.1 seconds.
		StartCoroutine(MessageFade(false));
		
		yield return StartCoroutine(Push());
		
		message.gameObject.SetActive(false);
		message.transform.localScale = Vector3.one;
	}
	
	public	IEnumerator Push() {
		Vector3 pos = spriteMeter.transform.localPosition;
		
		int moveY = 0;
    	pos.y -= moveY;
    	spriteMeter.transform.localPosition = pos;
    	message.transform.localPosition = pos;
		
		spriteCharger.spriteName = SPRITE_NAMES_CHARGER[2];
		yield return new WaitForSeconds(0.1f);
		
    	pos.y += moveY;
    	spriteMeter.transform.localPosition = pos;
    	message.transform.localPosition = pos;
		
		spriteCharger.spriteName = SPRITE_NAMES_CHARGER[0];
	}
	
	private IEnumerator Fade() {
		spriteMeterFade.spriteName = SPRITE_NAMES[count];
		spriteMeterFade.gameObject.SetActive(true);
		
		StartCoroutine(meterFade.FADEIN());
		yield return new WaitForSeconds(0.2f);
		
		if (IsFullMeter) {
			if (showflg == false) {
				showflg = true;
				StartCoroutine(FadeInMessage());
			}
		}
		
		// Swapped while the overlay covers it, so the level change shows as a fade rather than a
		// jump.
		spriteMeter.spriteName = SPRITE_NAMES[count];
		StartCoroutine(meterFade.FADEOUT());
		
		yield return new WaitForSeconds(0.05f);
		spriteMeterFade.gameObject.SetActive(false);
	}
}
