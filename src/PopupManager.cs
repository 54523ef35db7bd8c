using UnityEngine;

/// <summary>
/// One popup (a PopupCategory): texts, pages, the stage map's unlocked area, the mission icon and
/// medal stars, the help dialog, and for the power-up kit dialog the kit set in type/rank/shop.
/// </summary>
public class PopupManager : MonoBehaviour {

	public UILabel explain;
	public UILabel explain2;
	public UILabel flavor;
	public UILabel level;
	public UISprite map;
	public UISprite icon;
	public UISprite[] stars;
	public GameObject[] pages;
	public QuavolixDialog help;

	public int type;
	public int rank;
	public Shop shop;

	int page;
	int pageCount;
	Consts.GameMode gameMode;
	Shop shownShop;
	StageInfo info;

	/// <summary>
	/// Shows the kit once the lead has set shop: its name and price.
	/// </summary>
	void Update()
	{
		if( shop != shownShop )
		{
			shownShop = shop;
			ShopItem item = shop.item;
			SetExplain( string.Format( shop.name, item.enchant1.value ) );
			SetExplain2( item.gemcount1.count + " " + item.gemcount1.rtype );
		}
		if( info != null && info.isSelected )
		{
			ShowHelp( info.infotype );
		}
	}

	public void SetExplain( string text ) { explain.text = text; }
	public void SetExplain2( string text ) { explain2.text = text; }
	public void SetFlavor( string text ) { flavor.text = text; }
	public void SetLevel( string text ) { level.text = text; }

	/// <summary>
	/// Moves by direction within endPage pages (the stage map's missions) or, when endPage is
	/// negative, within the page children, showing only the current one. A lastPage above 0
	/// (the saved stage page) becomes the start page.
	/// </summary>
	public void SetPage( int direction, int endPage, int lastPage )
	{
		pageCount = endPage >= 0 ? endPage : pages.Length;
		if( lastPage > 0 ) page = lastPage;
		page = Mathf.Max( 0, Mathf.Min( page + direction, pageCount - 1 ) );
		if( endPage < 0 )
		{
			for( int i = 0; i < pages.Length; i++ )
			{
				pages[i].SetActive( i == page );
			}
		}
	}

	public void SetNextLastPage()
	{
		page = Mathf.Min( page + 1, pageCount - 1 );
	}

	public int Page
	{
		get { return page; }
	}

	public bool HasPrev()
	{
		return page > 0;
	}

	public bool HasNext()
	{
		return page < pageCount - 1;
	}

	/// <summary>
	/// The stage map shows the furthest unlocked area.
	/// </summary>
	public void SetUnlock( Consts.UnlockType type )
	{
		map.spriteName = "bgSTAGE-MAP-" + type;
	}

	public void SetGameMode( Consts.GameMode mode )
	{
		gameMode = mode;
	}

	/// <summary>
	/// The mission-type icon, the gem icon with a marker for each gem the mission spawns, and, in
	/// normal mode, one star per medal step (gold 3, silver 2, bronze 1).
	/// </summary>
	public void SetSubSprite( MissionStageData data, int rate )
	{
		icon.spriteName = "infoMISSION-" + data.type;
		int count = 0;
		switch( rate )
		{
		case Define.BADGE_GOLD:		count = 3; break;
		case Define.BADGE_SILVER:	count = 2; break;
		case Define.BADGE_BRONZE:	count = 1; break;
		}
		for( int i = 0; i < stars.Length; i++ )
		{
			stars[i].spriteName = "infoSTAR";
			stars[i].gameObject.SetActive( gameMode == Consts.GameMode.NORMAL && i < count );
		}
		if( info != null )
		{
			Destroy( info.gameObject );
		}
		bool[] gems = { data.spawnRUBY, data.spawnEMERALD, data.spawnSAPPHIRE, data.spawnORICHALCUM };
		info = StageInfo.Instantiate( gameObject, Consts.InfoType.GEM, gems ).GetComponent<StageInfo>();
	}

	/// <summary>
	/// The stage info popup's help (the explanation dialog) registers with the game.
	/// </summary>
	public void SetGameManager( GameManager gameManager )
	{
		help.gameManager = gameManager;
	}

	public void ShowHelp( Consts.InfoType type = Consts.InfoType.GEM )
	{
		help.SetQuavolix( type );
		help.Show( true );
	}
}
