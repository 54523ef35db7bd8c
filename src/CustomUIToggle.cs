using UnityEngine;

/// <summary>
/// A toggle that carries the item it stands for, can be locked against clicks, and tells
/// whether it is still being set up (before its Start).
/// </summary>
public class CustomUIToggle : UIToggle {

	public object data;
	public bool locked;

	bool started;

	void Start()
	{
		started = true;
	}

	public bool IsStarting()
	{
		return !started;
	}

	protected override void OnClick()
	{
		if( !locked ) base.OnClick();
	}
}
