using System;
using System.Collections;
using System.Collections.Generic;

public class GenURL
{
	private const string HOST_RELEASE = "https://www.gameapi.example";
	private const string HOST_STAGING = "https://stg.gameapi.example";
	private const string HOST_DEVELOP = "https://dev.gameapi.example";
	/// <summary>
	/// Paths are appended to the chosen host, which has no trailing slash.
	/// </summary>
	private const string INIT = "/-/clover/initialize.json";
	private const string TIMING_FILE = "/";
	private const string POSSESSION_LIST = "/-/chrysoberyl/possession_list.json";
	private const string ACQUISITION = "/-/chrysoberyl/acquisition.json";
	private const string CONSUMPTION = "/-/chrysoberyl/consumption.json";
	private const string EXCHANGE = "/-/chrysoberyl/exchange.json";
	private const string PACKAGE_DEAL = "/-/chrysoberyl/package_deal.json";
	private const string PACKAGE_LIST = "/-/chrysoberyl/package_list.json";

	private const string BUNDLE_ID_SOLMENIX = "jp.co.solmenix.game.wisno";

	public enum HostType
	{
		Release,
		Staging,
		Develop
	}

	Storage storage;
	string host;

	public void Init(Storage storage)
	{
		// Debug.Assert logs rather than stops, so these checks only flag a wrong call order and
		// execution continues.
		UnityEngine.Debug.Assert(storage != null);
		this.storage = storage;

		switch (GetHostType())
		{
		// Any value not matched falls to the release host.
		default:
		case HostType.Release:
			host = HOST_RELEASE;
			break;
		case HostType.Staging:
			host = HOST_STAGING;
			break;
		case HostType.Develop:
			host = HOST_DEVELOP;
			break;
		}
		UnityEngine.Debug.Log("bundleID: " + Platform.bundleID());
		UnityEngine.Debug.Log("hostURL: " + host);
	}
	
	/// <summary>
	/// ホストのタイプを取得
	/// </summary>
	public static HostType GetHostType()
	{
		var bundleIdentifier = Platform.bundleID();
		var retHostType = HostType.Release;
		// Only a bundle ID equal to this constant selects the develop host; every other ID gets
		// release, so this method never returns Staging.
		if (bundleIdentifier == BUNDLE_ID_SOLMENIX)
		{
			retHostType = HostType.Develop;
		}else{
			retHostType = HostType.Release; //リリース時だけはいる
		}

		return retHostType;
	}
	
	/// <summary>
	/// 初期化関連のURLを取得
	/// </summary>
	public string InitializeURL()
	{
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(host));
		UnityEngine.Debug.Assert(storage != null);

		var url = host + INIT;

		// Credentials are added only when both are stored; with either one missing the bare
		// initialize URL is returned.
		if (!String.IsNullOrEmpty(storage.LoadAccessCode()) && !String.IsNullOrEmpty(storage.LoadSecretKey()))
		{
			url += String.Format("?access_code={0}",       UnityEngine.WWW.EscapeURL(storage.LoadAccessCode()));
			url += String.Format("&secret_key={0}",       UnityEngine.WWW.EscapeURL(storage.LoadSecretKey()));
		}
		return url;
	}

	/// <summary>
	/// ファイル約のURLを取得
	/// </summary>
	private string TimingFileURL(string name)
	{
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(host));
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(name));
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(Localization.language));

		var url = host + TIMING_FILE;
		// name goes in unescaped; the shown callers pass fixed plain words. Example: VersionURL
		// gives host + "/?name=version&language=" + the escaped language + "&os=" + the escaped
		// platform directory.
		url += String.Format("?name={0}",       name);
		url += String.Format("&language={0}",       UnityEngine.WWW.EscapeURL(Localization.language));
		url += String.Format("&os={0}",             UnityEngine.WWW.EscapeURL(Define.DIR_PLATFORM));
		return url;
	}
	
	/// <summary>
	/// バージョンのURLを取得
	/// </summary>
	public string VersionURL()
	{
		return TimingFileURL("version");
	}
	
	/// <summary>
	/// 広告比率のURLを取得
	/// </summary>
	public string ADRatioURL()
	{
		return TimingFileURL("adratio");
	}
	
	/// <summary>
	/// info系のURLを取得
	/// </summary>
   	public string InformationURL()
	{
		return TimingFileURL("information");
	}
	
	/// <summary>
	/// メンテナンス系のURLを取得
	/// </summary>
	public string MaintenanceURL()
	{
		return TimingFileURL("maintenance");
	}
	
	/// <summary>
	/// アンロック系のURLを取得
	/// </summary>
   	public string UnlockURL()
	{
		return TimingFileURL("unlock");
	}
	
	/// <summary>
	/// 所持リストのURLを生成
	/// </summary>
	/// <returns>所持リストURL</returns>
	public string PossessionListURL()
	{
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(host));
		UnityEngine.Debug.Assert(storage != null);
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(storage.LoadAccessCode()));
		
		string url = host + POSSESSION_LIST;
		url += string.Format ("?access_code={0}", UnityEngine.WWW.EscapeURL(storage.LoadAccessCode()));
		return url;
	}

	/// <summary>
	/// 所持加算のURLを生成
	/// </summary>
	/// <param name="cause">加算原因(ゲームプレイのみ)</param>
	/// <param name="orichalcum_num">加算数</param>
	/// <returns>所持加算URL</returns>
	public string AcquisitionURL(Network.VirtualCurrencyAddCause cause, int orichalcum_num)
	{
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(host));
		UnityEngine.Debug.Assert(storage != null);
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(storage.LoadAccessCode()));
		// Only the in-game cause is accepted, and the query always sends game as the cause,
		// orichalcum as the point type and an item count of 1.
		UnityEngine.Debug.Assert(cause == Network.VirtualCurrencyAddCause.Game);
		
		string url = host + ACQUISITION;
		url += string.Format ("?access_code={0}", UnityEngine.WWW.EscapeURL(storage.LoadAccessCode()));
		url += String.Format ("&point_type={0}", UnityEngine.WWW.EscapeURL("orichalcum"));
		url += string.Format ("&cause_type={0}", UnityEngine.WWW.EscapeURL("game"));
		url += string.Format ("&point_value={0}", orichalcum_num);
		url += string.Format ("&item_count={0}", 1);

		return url;
	}
	
	/// <summary>
	/// 所持消費のURLを生成
	/// </summary>
	/// <param name="items"消費内容></param>
	/// <param name="count">consumer_item</param>
	/// <returns>所持消費URL</returns>
	public string ConsumptionURL(IList<Network.VirtualCurrencyItem> items, int count = 1)
	{
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(host));
		UnityEngine.Debug.Assert(storage != null);
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(storage.LoadAccessCode()));
		UnityEngine.Debug.Assert(items != null);
		// Several items are allowed only with count 1; a count above 1 needs exactly one item.
		UnityEngine.Debug.Assert(items.Count == 1 ||
		           (items.Count >= 2 && count == 1));
		
		string url = host + CONSUMPTION;
		url += string.Format ("?access_code={0}", UnityEngine.WWW.EscapeURL(storage.LoadAccessCode()));
		url += String.Format ("&point_type={0}", UnityEngine.WWW.EscapeURL("orichalcum"));
		var causes = string.Empty;
		// Item codes are escaped one by one and joined with raw commas. Example: codes a and b
		// give cause_type=a,b.
		foreach (var item in items)
		{
			causes += (string.IsNullOrEmpty(causes) ? string.Empty : ",");
			causes += UnityEngine.WWW.EscapeURL(Network.ItemDetails[item].code);
		}
		url += string.Format ("&cause_type={0}", causes);
		// Whether item_count is sent depends only on the first item being scalable.
		if (true == Network.ItemDetails[items[0]].scalable)
		{
			url += string.Format ("&item_count={0}", count);
		}
		
		return url;
	}
	

	public string Exchange()
	{
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(host));
		UnityEngine.Debug.Assert(storage != null);
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(storage.LoadAccessCode()));

		string url = host + EXCHANGE;
		url += string.Format ("?access_code={0}", UnityEngine.WWW.EscapeURL(storage.LoadAccessCode()));
		// rate_type is fixed to one value, so this method takes no parameters.
		url += string.Format ("&rate_type={0}", UnityEngine.WWW.EscapeURL("get_orichalcum"));
		return url;
	}
	
	
	public string PackageDeal(string receipt, string signature)
	{
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(host));
		UnityEngine.Debug.Assert(storage != null);
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(storage.LoadAccessCode()));
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(receipt));

		string url = host + PACKAGE_DEAL;
		url += string.Format ("?access_code={0}", UnityEngine.WWW.EscapeURL(storage.LoadAccessCode()));
		url += string.Format ("&receipt={0}", UnityEngine.WWW.EscapeURL(receipt));
		// The signature is optional; a null or empty one leaves the parameter out entirely.
		if (!string.IsNullOrEmpty(signature))
		{
			url += string.Format ("&signature={0}", UnityEngine.WWW.EscapeURL(signature));
		}
		return url;
	}

	public string PackageList()
	{
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(host));
		UnityEngine.Debug.Assert(storage != null);
		UnityEngine.Debug.Assert(!String.IsNullOrEmpty(storage.LoadAccessCode()));
		
		string url = host + PACKAGE_LIST;
		url += string.Format ("?access_code={0}", UnityEngine.WWW.EscapeURL(storage.LoadAccessCode()));
		return url;
	}
}
