using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Shared helpers: texts, random numbers, colours, digit rows and gem indexes.
/// </summary>
public static class Utility
{
	public static string LocalizeText(string key)
	{
		return Localization.Get(key);
	}

	/// <summary>
	/// Loads the prefab of that name and places it under parent, as the views' Instantiate methods do.
	/// </summary>
	public static GameObject InstantiateUnder(string prefab, GameObject parent)
	{
		GameObject ret = (GameObject)GameObject.Instantiate(Resources.Load(prefab));
		ret.transform.parent = parent.transform;
		ret.transform.localScale = Vector3.one;
		ret.transform.localPosition = Vector3.zero;
		return ret;
	}

	/// <summary>
	/// 0 to n-1.
	/// </summary>
	public static int Random0ToN(int n)
	{
		return UnityEngine.Random.Range(0, n);
	}

	/// <summary>
	/// 0 to 99.
	/// </summary>
	public static int RandomPer()
	{
		return UnityEngine.Random.Range(0, 100);
	}

	/// <summary>
	/// min to max, both included.
	/// </summary>
	public static int RandomRange(int min, int max)
	{
		return UnityEngine.Random.Range(min, max + 1);
	}

	/// <summary>
	/// A colour from 0-255 channels.
	/// </summary>
	public static Color RGBColor(float r, float g, float b)
	{
		return new Color(r / 255f, g / 255f, b / 255f);
	}

	public static Color RGBColor(int r, int g, int b)
	{
		return RGBColor((float)r, (float)g, (float)b);
	}

	// Digit rows. A row of Nums shows a number right-aligned in its last `digits` slots, with at least
	// `fill` digits (leading zeros, no more than the row holds; at least one digit); slots before
	// them are left to the caller (signs, icons). Unused slots are emptied; a negative value empties
	// them all; a number too long shows nines.
	public static void UpdateNumsDigitXS(ref Num[] nums, long value, int digits, int fill, Consts.NumColor color = Consts.NumColor.WHITE)
	{
		UpdateNumsDigit(nums, value, digits, fill, color, Consts.NumType.XSMALL);
	}

	public static void UpdateNumsDigitS(ref Num[] nums, long value, int digits, int fill, Consts.NumColor color = Consts.NumColor.WHITE)
	{
		UpdateNumsDigit(nums, value, digits, fill, color, Consts.NumType.SMALL);
	}

	public static void UpdateNumsDigitM(ref Num[] nums, long value, int digits, int fill, Consts.NumColor color = Consts.NumColor.WHITE)
	{
		UpdateNumsDigit(nums, value, digits, fill, color, Consts.NumType.MIDDLE);
	}

	public static void UpdateNumsDigitL(ref Num[] nums, long value, int digits, int fill, Consts.NumColor color = Consts.NumColor.WHITE)
	{
		UpdateNumsDigit(nums, value, digits, fill, color, Consts.NumType.LARGE);
	}

	static void UpdateNumsDigit(Num[] nums, long value, int digits, int fill, Consts.NumColor color, Consts.NumType type)
	{
		string text = value < 0 ? string.Empty : value.ToString().PadLeft(Math.Max(Math.Min(fill, digits), 1), '0');
		if (text.Length > digits) {
			text = new string('9', digits);
		}
		int first = nums.Length - digits;
		for (int i = 0; i < digits; i++) {
			int k = text.Length - digits + i;
			if (k >= 0) {
				nums[first + i].SetNum(text[k] - '0', type, color);
			} else {
				nums[first + i].SetNum(-1, type, Consts.NumColor.EMPTY);
			}
		}
	}

	/// <summary>
	/// Lays the shown Nums of a row side by side, space pixels apart: centred on x, or else ending
	/// at x (align 1) or starting at x (align -1).
	/// </summary>
	public static void UpdateNumsPosition(ref Num[] nums, ref GameObject view, bool center, int x = 0, int space = 0, int align = 1)
	{
		float width = -space;
		foreach (Num num in nums) {
			if (!num.IsEmpty()) width += num.width + space;
		}
		float left = center ? x - width / 2f : (align > 0 ? x - width : x);
		foreach (Num num in nums) {
			if (num.IsEmpty()) continue;
			num.positionX = left + num.width / 2f;
			left += num.width + space;
		}
	}

	/// <summary>
	/// Whether a row of Nums is on screen.
	/// </summary>
	public static bool IsActiveNums(Num[] nums)
	{
		return nums.Length > 0 && nums[0].gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Whether bit n of hash is set.
	/// </summary>
	public static bool Has(int hash, int n)
	{
		return (hash & (1 << n)) != 0;
	}

	public static bool IsGem(Consts.RockType type)
	{
		return type >= Consts.RockType.RUBY && type <= Consts.RockType.ORICHALCUM;
	}

	/// <summary>
	/// The slot of a gem in the game's gem counts (RUBY 0 .. ORICHALCUM 7).
	/// </summary>
	public static int GetGemNumber(Consts.RockType type)
	{
		return type - Consts.RockType.RUBY;
	}

	/// <summary>
	/// The gem of a gem mission as an offset from RUBY.
	/// </summary>
	public static int GemNum(Consts.MissionType type)
	{
		return type - Consts.MissionType.RUBY;
	}

	public static bool IsEquipEmpty(Consts.EquipmentType type)
	{
		return type == Consts.EquipmentType.EMPTY;
	}

	/// <summary>
	/// Always true: the only server the game talks to here runs on this machine.
	/// </summary>
	public static bool IsNetworkConnected()
	{
		return true;
	}

	/// <summary>
	/// The engine here has no browser, so the store page is only logged.
	/// </summary>
	public static void OpenStorePage()
	{
		Debug.Log("Utility: open " + StoreURL());
	}

	/// <summary>
	/// Shares a result with the last screen capture through the system share sheet.
	/// </summary>
	public static IEnumerator Share(long score, int total)
	{
		SocialConnector.Share(ShareText(score, total), StoreURL(), ScreenCapture.path);
		yield break;
	}

	/// <summary>
	/// Shares to Twitter or Facebook; Facebook is waited for until it answers.
	/// </summary>
	public static IEnumerator Share(long score, int total, SocialConnector.ServiceType type)
	{
		string text = ShareText(score, total);
		if (type != SocialConnector.ServiceType.Facebook) {
			SocialConnector.Share(type, text, StoreURL(), ScreenCapture.path);
			yield break;
		}
		bool answered = false;
		FB.ShareLink(StoreURL(), LocalizeText("SHARE-TITLE"), text, ScreenCapture.path, delegate(bool result) {
			answered = true;
		});
		while (!answered) {
			yield return null;
		}
	}

	static string ShareText(long score, int total)
	{
		return string.Format(LocalizeText("SHARE-TEXT"), score, total);
	}

	static string StoreURL()
	{
		return "https://play.google.com/store/apps/details?id=" + Platform.bundleID();
	}
}
