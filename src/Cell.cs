using UnityEngine;

/// <summary>
/// One shop row (equipment, gem trade or orichalcum pack): name, price, lock and equipment marks.
/// Its own button marks it selected; the game reads isSelected.
/// </summary>
public class Cell : MonoBehaviour, IButtonConfig {

	public UILabel nameLabel;
	public UILabel priceLabel;
	public UILabel purchaseLabel;
	public UISprite lockSprite;
	public UISprite hasSprite;
	public UISprite useSprite;

	bool _isSelected;
	bool _isUnlock;
	int _magnification = 1;

	public Shop shopdata { get; private set; }

	/// <summary>
	/// A cell starts locked; the game unlocks it (SetUnlock).
	/// </summary>
	public static GameObject Instantiate( GameObject parent, Shop shop )
	{
		GameObject ret = Utility.InstantiateUnder( "Cell", parent );
		Cell script = ret.GetComponent<Cell>();
		script.shopdata = shop;
		ret.name = "CELL[" + shop.id + "]";
		Button.Instantiate( script, ret, script.nameLabel.depth );
		script.SetUnlock( false );
		script.hasEquipment = false;
		script.useEquipment = false;
		script.purchaseLabel.gameObject.SetActive( false );
		script.UpdateLabel();
		return ret;
	}

	/// <summary>
	/// A locked cell ignores taps.
	/// </summary>
	public void OnRelease( Consts.ButtonCategory category, Consts.ButtonType type )
	{
		if( _isUnlock )
		{
			_isSelected = true;
		}
	}

	/// <summary>
	/// Reading consumes the press.
	/// </summary>
	public bool isSelected
	{
		get
		{
			bool ret = _isSelected;
			_isSelected = false;
			return ret;
		}
	}

	public bool IsUnlock
	{
		get { return _isUnlock; }
	}

	public void SetUnlock( bool unlock )
	{
		_isUnlock = unlock;
		lockSprite.gameObject.SetActive( !unlock );
	}

	public bool hasEquipment
	{
		set { hasSprite.gameObject.SetActive( value ); }
	}

	public bool useEquipment
	{
		set { useSprite.gameObject.SetActive( value ); }
	}

	public int magnification
	{
		get { return _magnification; }
	}

	/// <summary>
	/// The trade multiplier cycles 1, 10, 100.
	/// </summary>
	public void changeMagnification()
	{
		_magnification = _magnification >= 100 ? 1 : _magnification * 10;
		UpdateLabel();
	}

	public void SetPurchaseText( int onerous, int free, int campaign )
	{
		purchaseLabel.text = string.Format( Utility.LocalizeText( "CELL-PURCHASE" ), onerous, free, campaign );
		purchaseLabel.gameObject.SetActive( true );
	}

	/// <summary>
	/// The name shows the trade value and the price is per trade, both times the multiplier.
	/// </summary>
	void UpdateLabel()
	{
		ShopItem item = shopdata.item;
		nameLabel.text = string.Format( shopdata.name, _magnification * item.enchant1.value );
		priceLabel.text = (_magnification * item.gemcount1.count) + " " + item.gemcount1.rtype;
	}
}
