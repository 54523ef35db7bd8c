/// <summary>
/// The information page. There is no web view here, so it shows the page's address.
/// </summary>
public class InfoWebView : PopupDialog
{
	public UILabel address = null;
	public Tap tapClose = null;

	void Awake()
	{
		Init(tapClose, address);
	}

	public void Show(string url)
	{
		address.text = url;
		Show(true);
	}
}
