using MiniJSON;

using System;
using System.Collections.Generic;

public class PackageListResponse
{
	/// <summary>
	/// Orichalcum a pack gives: the paid amount, the bonus and the campaign bonus.
	/// </summary>
	public class PackDetail
	{
		public int onerous;
		public int free;
		public int campaign;
	}

	private Dictionary<string, PackDetail> _packDetails = new Dictionary<string, PackDetail>();
	// keyed by market product id
	public Dictionary<string, PackDetail> PackDetails{ get { return _packDetails; } }

	private PackageListResponse()
	{
	}

	public static PackageListResponse Parse(string json_str)
	{
		PackageListResponse buffer = new PackageListResponse();
		try{
			Dictionary<string, object> listRes = (Dictionary<string, object>)Json.Deserialize(json_str);
			foreach (var pack in (Dictionary<string, object>)listRes["packages"])
			{
				// Values arrive as JSON strings holding numbers.
				Dictionary<string, object> detail = (Dictionary<string, object>)pack.Value;
				buffer._packDetails[pack.Key] = new PackDetail {
					onerous  = int.Parse((string)detail["onerous"]),
					free     = int.Parse((string)detail["free"]),
					campaign = int.Parse((string)detail["campaign"]),
				};
			}
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
		return buffer;
	}
}
