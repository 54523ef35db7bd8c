/// <summary>
/// The new-unlock popup (prefab "NewUnlockDialog"); the close tap or the back key closes it.
/// </summary>
public class NewUnlockDialog : PopupDialog
{
	public Tap tapClose = null;

	void Awake()
	{
		Init(tapClose);
	}
}
