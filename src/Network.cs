using UnityEngine;
using MiniJSON;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game server's API client. Each call is a coroutine the caller yields; results come back
/// through callbacks. A failed request tells the player and reports the error result.
/// </summary>
public class Network : MonoBehaviour
{
	public const int WEBAPI_SUCCESS = 200;
	public const int WEBAPI_ERROR = 400;
	// consumption refused because the balance is short
	private const int WEBAPI_SHORTAGE = 402;

	public enum InitializeResult { Success, Error }
	public enum StoreInfoResult { SUCCESS, ERROR }
	public enum UseOrichalcumResult { SUCCESS, ERROR, SHORTAGE }
	public enum VerifyResult { Success, SuccessVerify, Error }
	public enum VirtualCurrencyAddCause { Game }
	public enum VirtualCurrencyItem
	{
		Continue,
		OnetimeFiltering,
		OnetimeHukutsu,
		OnetimePandra,
		OnetimeSnowman,
		OnetimeTenkei,
		OnetimeYarikuri,
		Equipment,
		Trade
	}

	public class ItemDetail
	{
		public string code;
		public bool scalable;
		public int price;
		public ItemDetail(string code, bool scalable, int price)
		{
			this.code = code;
			this.scalable = scalable;
			this.price = price;
		}
	}

	/// <summary>
	/// Server codes and prices; a scalable item costs its price times the count asked.
	/// </summary>
	public static readonly Dictionary<VirtualCurrencyItem, ItemDetail> ItemDetails = new Dictionary<VirtualCurrencyItem, ItemDetail> {
		{ VirtualCurrencyItem.Continue,         new ItemDetail("continue", true, 1) },
		{ VirtualCurrencyItem.OnetimeFiltering, new ItemDetail("onetime_filtering", false, 5) },
		{ VirtualCurrencyItem.OnetimeHukutsu,   new ItemDetail("onetime_hukutsu", false, 5) },
		{ VirtualCurrencyItem.OnetimePandra,    new ItemDetail("onetime_pandra", false, 5) },
		{ VirtualCurrencyItem.OnetimeSnowman,   new ItemDetail("onetime_snowman", false, 5) },
		{ VirtualCurrencyItem.OnetimeTenkei,    new ItemDetail("onetime_tenkei", false, 5) },
		{ VirtualCurrencyItem.OnetimeYarikuri,  new ItemDetail("onetime_yarikuri", false, 5) },
		{ VirtualCurrencyItem.Equipment,        new ItemDetail("equipment", false, 10) },
		{ VirtualCurrencyItem.Trade,            new ItemDetail("trade", true, 1) },
	};

	// One answer: status is WEBAPI_ERROR when nothing usable came back.
	private class Reply
	{
		public int status;
		public string text;
		public Dictionary<string, object> json;
	}

	GenURL genURL;
	Storage storage;
	MessageDialog messageDialog;
	InfoWebView infoWebView;
	SoundManager sound;

	public void Init(GenURL genURL, Storage storage, MessageDialog messageDialog, InfoWebView infoWebView, SoundManager sound)
	{
		this.genURL = genURL;
		this.storage = storage;
		this.messageDialog = messageDialog;
		this.infoWebView = infoWebView;
		this.sound = sound;
	}

	public static int CalcVirtualCurrency(IEnumerable<VirtualCurrencyItem> items, int count)
	{
		int sum = 0;
		foreach (VirtualCurrencyItem item in items) {
			ItemDetail detail = ItemDetails[item];
			sum += detail.price * (detail.scalable ? count : 1);
		}
		return sum;
	}

	public static VirtualCurrencyItem? StringToItem(string code)
	{
		foreach (var pair in ItemDetails) {
			if (pair.Value.code == code) return pair.Key;
		}
		return null;
	}

	/// <summary>
	/// Signs up on a first launch (or signs in) and keeps the codes for the next launch.
	/// </summary>
	public IEnumerator Initialize(Action<InitializeResult> callback)
	{
		Reply r = new Reply();
		yield return Call(genURL.InitializeURL(), true, r);
		if (r.status != WEBAPI_SUCCESS) {
			callback(InitializeResult.Error);
			yield break;
		}
		InitializeResponse res = InitializeResponse.Parse(r.text);
		storage.SaveAccessCode(res.AccessCode);
		storage.SaveSecretKey(res.SecretKey);
		storage.MasterSave();
		callback(InitializeResult.Success);
	}

	public IEnumerator CheckVersion()
	{
		Reply r = new Reply();
		yield return Call(genURL.VersionURL(), true, r);
		Version latest;
		if (r.status == WEBAPI_SUCCESS && Version.TryParse(Str(r.json, "version"), out latest) && latest > new Version(Application.version)) {
			yield return ShowAlertDialog(Utility.LocalizeText("DIALOG-VERSIONUP"), null);
		}
	}

	/// <summary>
	/// During maintenance only the access codes the server ignores may go on; the others are told
	/// and the app quits. Otherwise the news page opens, without waiting for it.
	/// </summary>
	public IEnumerator Information()
	{
		Reply r = new Reply();
		yield return Call(genURL.InformationURL(), true, r);
		if (r.status != WEBAPI_SUCCESS) yield break;
		InformationResponse info = InformationResponse.Parse(r.text);
		if (info.Maintenance) {
			Reply m = new Reply();
			yield return Call(genURL.MaintenanceURL(), false, m);
			if (m.status != WEBAPI_SUCCESS || !MaintenanceResponse.Parse(m.text).Ignore(storage.LoadAccessCode())) {
				yield return ShowAlertDialog(Utility.LocalizeText("DIALOG-MAINTENANCE"), Application.Quit);
				yield break;
			}
		}
		if (!string.IsNullOrEmpty(info.Url)) {
			infoWebView.Show(info.Url);
		}
	}

	public IEnumerator UpdateAdRatio()
	{
		Reply r = new Reply();
		yield return Call(genURL.ADRatioURL(), true, r);
		if (r.status != WEBAPI_SUCCESS) yield break;
		AdRatioResponse res = AdRatioResponse.Parse(r.text);
		storage.SaveAdRatio(res.Tapjoy, res.AdFurikun, res.InterstitialTime, res.InterstitialCount);
		storage.MasterSave();
	}

	/// <summary>
	/// Orichalcum the server holds beyond the synced part of the stored count is a present.
	/// </summary>
	public IEnumerator Present(Action<int> callback)
	{
		Reply r = new Reply();
		yield return Call(genURL.PossessionListURL(), true, r);
		int present = 0;
		if (r.status == WEBAPI_SUCCESS) {
			int balance = Int(r.json, "orichalcum");
			present = Math.Max(0, balance - (storage.LoadGem(Consts.RockType.ORICHALCUM) - storage.LoadLocalOrichalcum()));
			if (present > 0) SetOrichalcum(balance);
		}
		callback(present);
	}

	public IEnumerator UpdateUnlock()
	{
		Reply r = new Reply();
		yield return Call(genURL.UnlockURL(), true, r);
		if (r.status != WEBAPI_SUCCESS) yield break;
		storage.SaveUnlockCharacter(Int(r.json, "character"));
		storage.SaveUnlockItem(Int(r.json, "item"));
		storage.SaveUnlockMission(Int(r.json, "mission"));
		storage.MasterSave();
	}

	/// <summary>
	/// Hands a pending market receipt to the server; a refused one is kept for the next try.
	/// </summary>
	public IEnumerator Verify(bool showDialog, Action<VerifyResult> callback)
	{
		string receipt = storage.LoadReceipt();
		if (string.IsNullOrEmpty(receipt)) {
			callback(VerifyResult.Success);
			yield break;
		}
		Reply r = new Reply();
		yield return Call(genURL.PackageDeal(receipt, string.Empty), showDialog, r);
		if (r.status != WEBAPI_SUCCESS) {
			callback(VerifyResult.Error);
			yield break;
		}
		storage.SaveReceipt(string.Empty);
		storage.MasterSave();
		yield return SyncOrichalcum(showDialog);
		callback(VerifyResult.SuccessVerify);
	}

	public IEnumerator StoreInfo(Action<StoreInfoResult, PackageListResponse> callback)
	{
		Reply r = new Reply();
		yield return Call(genURL.PackageList(), true, r);
		if (r.status == WEBAPI_SUCCESS) {
			callback(StoreInfoResult.SUCCESS, PackageListResponse.Parse(r.text));
		} else {
			callback(StoreInfoResult.ERROR, null);
		}
	}

	/// <summary>
	/// Sends what play earned, then takes the server balance as the stored count.
	/// </summary>
	public IEnumerator SyncOrichalcum(bool showError)
	{
		Reply r = new Reply();
		int local = storage.LoadLocalOrichalcum();
		if (local > 0) {
			yield return Call(genURL.AcquisitionURL(VirtualCurrencyAddCause.Game, local), showError, r);
			if (r.status != WEBAPI_SUCCESS) yield break;
			// saved at once, so a later failure cannot send the same orichalcum twice
			storage.ResetLocalOrichalcum();
			storage.MasterSave();
		}
		yield return Call(genURL.PossessionListURL(), showError, r);
		if (r.status == WEBAPI_SUCCESS) SetOrichalcum(Int(r.json, "orichalcum"));
	}

	/// <summary>
	/// Pays with orichalcum on the server; the answer's balance becomes the stored count.
	/// </summary>
	public IEnumerator UseOrichalcum(IList<VirtualCurrencyItem> items, int count, Action<UseOrichalcumResult> callback)
	{
		// the server must hold what play earned before it can be spent
		if (storage.LoadLocalOrichalcum() > 0) yield return SyncOrichalcum(false);
		Reply r = new Reply();
		yield return Call(genURL.ConsumptionURL(items, count), false, r);
		UseOrichalcumResult result = r.status == WEBAPI_SUCCESS ? UseOrichalcumResult.SUCCESS
			: r.status == WEBAPI_SHORTAGE ? UseOrichalcumResult.SHORTAGE : UseOrichalcumResult.ERROR;
		if (result != UseOrichalcumResult.ERROR) SetOrichalcum(Int(r.json, "orichalcum"));
		if (result != UseOrichalcumResult.SUCCESS) {
			yield return ShowAlertDialog(Utility.LocalizeText(result == UseOrichalcumResult.SHORTAGE ? "SHOP-SHORTAGE" : "DIALOG-NETERR"), null);
		}
		callback(result);
	}

	public IEnumerator ShowAlertDialog(string text, Action onClose)
	{
		messageDialog.SetType(MessageDialog.MessageDialogType.OK_ONLY, MessageDialog.MessageDialogColor.ALERT);
		messageDialog.SetText(text, string.Empty);
		messageDialog.OnOKClicked = sound.PlayOK;
		sound.PlayPaused();
		messageDialog.Show(true);
		while (messageDialog.IsVisible()) {
			yield return null;
		}
		if (onClose != null) onClose();
	}

	/// <summary>
	/// One GET. The timing files carry no statusCode and succeed when they parse; a failure shows
	/// the network error when showError is set.
	/// </summary>
	private IEnumerator Call(string url, bool showError, Reply r)
	{
		WWW www = new WWW(url);
		yield return www;
		r.text = string.IsNullOrEmpty(www.error) ? www.text : null;
		r.json = r.text == null ? null : Json.Deserialize(r.text) as Dictionary<string, object>;
		r.status = r.json == null ? WEBAPI_ERROR : r.json.ContainsKey("statusCode") ? Int(r.json, "statusCode") : WEBAPI_SUCCESS;
		if (r.status != WEBAPI_SUCCESS && showError) {
			Debug.LogWarning("network error: " + url + " " + (www.error ?? r.text));
			yield return ShowAlertDialog(Utility.LocalizeText("DIALOG-NETERR"), null);
		}
	}

	// The stored count is the server balance plus what play earned and the server has not had yet.
	private void SetOrichalcum(int balance)
	{
		storage.SaveGem(Consts.RockType.ORICHALCUM, balance + storage.LoadLocalOrichalcum() - storage.LoadGem(Consts.RockType.ORICHALCUM));
		storage.MasterSave();
	}

	private static string Str(Dictionary<string, object> json, string key)
	{
		object value;
		return json.TryGetValue(key, out value) ? value as string : null;
	}

	// Values arrive as JSON strings holding numbers; anything else reads 0.
	private static int Int(Dictionary<string, object> json, string key)
	{
		int n;
		return int.TryParse(Str(json, key), out n) ? n : 0;
	}
}
