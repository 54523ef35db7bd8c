using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// A mission (a row of CSV/mission; stage is 1-based), or the endless mission of a level. The
/// "spawn" column lists what can come up, by the names after "spawn" of the spawn* fields.
/// onetimes has a bit per one-time item (OnetimeItem index) usable when useONETIME.
/// </summary>
public class MissionStageData
{
	public int id;
	public int stage;
	public Consts.MissionType type;
	public int maxvalue;
	public long rateMAX;
	public int lvmin;
	public int lvmax;
	public int chargerlvmin;
	public int chargerlvmax;
	public bool battery;
	public bool tutorial;
	public bool announce;
	public bool useONETIME;
	public int onetimes;
	public string flavorKey = string.Empty;

	public bool spawnQuavolixDEATH, spawnQuavolixJEWEL, spawnQuavolixUNIQUE, spawnQuavolixOTHER_N, spawnQuavolixOTHER_R;
	public bool spawnRUBY, spawnEMERALD, spawnSAPPHIRE, spawnORICHALCUM, spawnFASTCHARGER, spawnTREASURE, spawnHARD;
	public bool spawnDEATH, spawnUNBREAK, spawnBURST, spawnMIRACLE, spawnALCHEMIST;
	public bool spawnDROP, spawnREVERSE, spawnANTIGRAV, spawnPANIC, spawnINK, spawnGYRATE;

	/// <summary>
	/// An empty mission: nothing special comes up.
	/// </summary>
	public MissionStageData(int stage)
	{
		this.stage = stage;
		battery = true;
	}

	MissionStageData(Dictionary<string, object> row)
	{
		CSVLoader.Fill(this, row);
		foreach (string name in ((string)row["spawn"]).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
			GetType().GetField("spawn" + name).SetValue(this, true);
		}
	}

	/// <summary>
	/// The missions in file order, Define.STAGE_COUNT a page.
	/// </summary>
	public static MissionStageData[][] LoadTable()
	{
		using (CSVLoader loader = new CSVLoader("CSV/mission")) {
			List<Dictionary<string, object>> rows = loader.convert();
			MissionStageData[][] pages = new MissionStageData[(rows.Count + Define.STAGE_COUNT - 1) / Define.STAGE_COUNT][];
			for (int p = 0; p < pages.Length; p++) {
				pages[p] = new MissionStageData[Math.Min(Define.STAGE_COUNT, rows.Count - p * Define.STAGE_COUNT)];
				for (int i = 0; i < pages[p].Length; i++) {
					pages[p][i] = new MissionStageData(rows[p * Define.STAGE_COUNT + i]);
				}
			}
			return pages;
		}
	}

	/// <summary>
	/// Makes this the endless mission of level lv (stage -100, id lv): everything comes up, and
	/// rocks get harder with the level.
	/// </summary>
	public void SetEndless(int lv)
	{
		stage = -100;
		id = lv;
		type = Consts.MissionType.METER;
		maxvalue = 1;
		rateMAX = 1;
		battery = true;
		useONETIME = true;
		onetimes = -1;
		lvmin = Math.Min(lv / 2, Define.HARDLV_ALCHEMY.Length - 1);
		lvmax = Math.Min(lv + 1, Define.HARDLV_ALCHEMY.Length - 1);
		chargerlvmin = 0;
		chargerlvmax = lvmin;
		foreach (FieldInfo field in GetType().GetFields()) {
			if (field.Name.StartsWith("spawn")) field.SetValue(this, true);
		}
	}

	public bool useOneItem(int index)
	{
		return useONETIME && (onetimes >> index & 1) != 0;
	}

	/// <summary>
	/// The goal, from MISSION-EXPLAIN-&lt;type&gt; with {0} = maxvalue.
	/// </summary>
	public string explain
	{
		get { return string.Format(Utility.LocalizeText("MISSION-EXPLAIN-" + type), maxvalue); }
	}

	public string flavor
	{
		get { return Utility.LocalizeText(flavorKey); }
	}
}
