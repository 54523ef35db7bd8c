/// <summary>
/// Tells of a new endless high score; the close tap or the back key closes it.
/// </summary>
public class NewRecordDialog : PopupDialog
{
	public Tap tapClose = null;

	void Awake()
	{
		Init(tapClose);
	}
}
