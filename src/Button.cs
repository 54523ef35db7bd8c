using UnityEngine;

/// <summary>
/// A touch button: a press (OnPress(true), as Tap) tells its config the category and type.
/// </summary>
public class Button : MonoBehaviour {

	public UISprite sprite;
	public UISprite bg;
	public UISprite badgeSprite;
	public UILabel label;

	static readonly Vector3 PULSE = new Vector3(1.1F, 1.1F, 1F);
	static readonly Vector3 LARGE = new Vector3(1.2F, 1.2F, 1F);

	IButtonConfig config;
	Transform parent;
	TweenScale pulse;
	Consts.ButtonType _type;

	public Consts.ButtonCategory category { get; set; }
	public bool touch = true;

	public static GameObject Instantiate( IButtonConfig config, GameObject parent, int depth )
	{
		GameObject ret = (GameObject)GameObject.Instantiate( Resources.Load( "Button" ) );
		Button script = ret.GetComponent<Button>();
		script.config = config;
		script.parent = parent.transform;
		ret.name = "BUTTON-P:" + parent.name;
		script.bg.depth = depth - 1;
		script.sprite.depth = depth;
		script.badgeSprite.depth = script.label.depth = depth + 1;
		return ret;
	}

	void Awake()
	{
		// The pulse lives on the background; badge, background and number start hidden.
		pulse = bg.gameObject.AddComponent<TweenScale>();
		pulse.to = PULSE;
		pulse.duration = 0.5F;
		bg.spriteName = "BUTTON-BG";
		badgeSprite.spriteName = "BUTTON-BADGE";
		badge = false;
		showBGAnim = false;
		label.gameObject.SetActive( false );
	}

	/// <summary>
	/// Placed under its parent on its first frame, as Num does, so the caller still finds the button
	/// when the parent's screen is hidden.
	/// </summary>
	void Start()
	{
		transform.parent = parent;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
	}

	void Update()
	{
		// Each finished half of the pulse starts the other half.
		if( bg.gameObject.activeSelf && !pulse.enabled )
		{
			Vector3 v = pulse.from;
			pulse.from = pulse.to;
			pulse.to = v;
			pulse.ResetToBeginning();
			pulse.enabled = true;
		}
	}

	public void OnPress( bool press )
	{
		if( press && touch )
		{
			config.OnRelease( category, _type );
		}
	}

	public Consts.ButtonType type
	{
		get { return _type; }
		set
		{
			_type = value;
			sprite.spriteName = "BUTTON-" + value;
		}
	}

	public bool badge
	{
		set { badgeSprite.gameObject.SetActive( value ); }
	}

	public Vector3 badgePosition
	{
		set { badgeSprite.transform.localPosition = value; }
	}

	public bool showBGAnim
	{
		set { bg.gameObject.SetActive( value ); }
	}

	public Vector3 position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	public float positionX
	{
		set
		{
			Vector3 pos = position;
			pos.x = value;
			position = pos;
		}
	}

	public float positionY
	{
		set
		{
			Vector3 pos = position;
			pos.y = value;
			position = pos;
		}
	}

	/// <summary>
	/// The suggested button is drawn enlarged.
	/// </summary>
	public void SetScale( bool large )
	{
		transform.localScale = large ? LARGE : Vector3.one;
	}

	public void SetLabelNum( int num )
	{
		label.text = num.ToString();
		label.gameObject.SetActive( true );
	}

	public void SetActive( bool value )
	{
		gameObject.SetActive( value );
	}
}
