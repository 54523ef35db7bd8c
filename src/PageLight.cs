/*
 * Shows one mission page indicator that can be switched between its on and off sprites and that
 * records taps. Instantiate loads the prefab and stores the parent and page index. Start attaches
 * the light to that parent and creates a Button under buttonView. The first Update then places and
 * enables the button. OnRelease sets a selected flag, and the isSelected getter returns that flag
 * and clears it.
 */
using UnityEngine;

public class PageLight : MonoBehaviour, IButtonConfig {

	public UISprite sprite;
	public GameObject buttonView;

	static readonly string[] SPRITE_NAMES = {"GAMEINFO-MISSION-PAGE-ON", "GAMEINFO-MISSION-PAGE-OFF"};
	Transform		parent;
	int 			index;
	Vector3			basePosition;
    Button 			button;
	bool _isSelected;
	/// <summary>
	/// False until the first Update has finished the one-time button setup.
	/// </summary>
	bool update;
	
	public static GameObject Instantiate( GameObject parent, int index )
	{
		Object obj = Resources.Load( "PageLight" );
		GameObject ret = (GameObject)GameObject.Instantiate( obj );
		PageLight script = ret.GetComponent<PageLight>();
		script.parent = parent.transform;
		script.index = index;

		return ret;
	}
	
	public void Start() {
		transform.parent = parent;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		basePosition = transform.localPosition;

		// Passes this page light as the button's IButtonConfig, along with the sprite depth, and
		// then tags the button's category and type so OnRelease can recognise it.
		GameObject obj = Button.Instantiate( this, buttonView, sprite.depth );
		button = obj.GetComponentInChildren<Button>();
		button.category = Consts.ButtonCategory.MISSION_PAGE;
		button.type = Consts.ButtonType.MISSION_PAGE_LIGHT;
		_isSelected = false;
	}

	public void Update()
	{
        // This one-time setup runs on the first frame after Start has created the button. Later
        // frames do nothing.
        if( !update )
        {
            button.position = Vector3.zero;
            button.touch = true;
            update = true;
        }
	}

	public void SetLight( bool flg )
	{
		// true selects the ON sprite and false selects the OFF sprite.
		sprite.spriteName = SPRITE_NAMES[flg ? 0 : 1];
		UpdateObjectName();
	}

	public Vector3 position 
	{
		get
		{
			return transform.localPosition;
		}
		set
		{
			transform.localPosition = value;
			basePosition = transform.localPosition;
			UpdateObjectName();
		}
	}

	public float positionX 
	{
		get
		{
			return position.x;
		}
		set
		{
			Vector3 pos = position;
			pos.x = value;
			position = pos;
			UpdateObjectName();
		}
	}

	public float positionY
	{
		get
		{
			return position.y;
		}
		set
		{
			Vector3 pos = position;
			pos.y = value;
			position = pos;
			UpdateObjectName();
		}
	}

	public void OnRelease( Consts.ButtonCategory category, Consts.ButtonType type )
	{
		Debug.Log("index " + index);
        lock( this )
        {
		    // Only the MISSION_PAGE category paired with the MISSION_PAGE_LIGHT type sets the
		    // flag; every other combination is ignored.
		    switch( category )
			{
			case Consts.ButtonCategory.MISSION_PAGE:
				switch( type )
				{
				case Consts.ButtonType.MISSION_PAGE_LIGHT:
					_isSelected = true;
					break;
				}
				break;
			}
		}
	}

	public bool isSelected
	{
		get
		{
			// Reading this property consumes the flag. The first read after a release returns
			// true, and later reads return false until the next release.
			bool ret = _isSelected;
			_isSelected = false;
			return ret;
		}
	}

	void UpdateObjectName()
	{
		transform.name = "PAGELIGHT";
	}
}
