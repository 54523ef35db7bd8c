/// <summary>
/// The endless-mode bonus after a run: the number of each gem earned, taken with the get tap (OnClose
/// grants it).
/// </summary>
public class EndlessBonus : PopupDialog
{
	public UILabel num = null;
	public Tap tapGet = null;

	void Awake()
	{
		Init(tapGet, num);
	}

	public void SetNum(int n)
	{
		num.text = string.Format(Utility.LocalizeText("ENDLESS-BONUS"), n);
	}
}
