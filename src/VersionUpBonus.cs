/*
 * Runs a popup showing two fixed bonus numbers and one button that closes it. Start creates the
 * button and digit rows and sets both stage flags to 1. Update then does each one-time pass,
 * moving its flag from 1 to 2: it places the button and enables touch, then draws the numbers if
 * SetNum has filled numcounts. SetNum copies BONUSES and sets the number flag back to 1, so a call
 * before or after Start still leads to a redraw. Showing and hiding activate, animate and register
 * with gameManager, and fire OnOpen or OnClose; hidden objects deactivate after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class VersionUpBonus : MonoBehaviour, IButtonConfig
{
	public delegate void CallBack();
	public CallBack OnOpen { get; set; }
	public CallBack OnClose { get; set; }

	public GameObject dialog = null;
	public Anim animDialog = null;
	public GameObject fade = null;
	public Anim animShadow = null;
	
	public GameObject[] numViews = null;
	public GameObject buttonView = null;

	public GameManager gameManager;
	
	/// <summary>
	/// Digit counts for the two rows, 3 and 2. numViews may not have more entries than this or
	/// BONUSES.
	/// </summary>
	static readonly int[] DIGITS  = new int [] {
		3, // RMTŞe
		2, // SÒ
	};
	
	bool update = false;
	int depth = 6;
	
	int buttonUpdte = 0;
	Consts.ButtonType[] types = new Consts.ButtonType[] {
		Consts.ButtonType.ENDLESSBONUS_GET,
	};
	Button[] buttons = null;
	/// <summary>
	/// x and y per button, indexed like types.
	/// </summary>
	int[][] pos = new int[][] {
		new int[] {0, 0},
	};
	
	int numUpdate = 0;
	Num[][] nums = null;
	int[] numcounts = null;
	static readonly int[] BONUSES = new int[] {
		Define.VERSION_UPGRADE_BONUS_N,
		Define.VERSION_UPGRADE_BONUS_P,
	};

	// Use this for initialization
	public void Start()
	{
		int i = types.Length;
		buttons = new Button[i];
		for (int idx=0; idx<i; idx++) {
			GameObject button = Button.Instantiate(this, buttonView, depth);
			buttons[idx] = button.GetComponentInChildren<Button>();
			buttons[idx].category = Consts.ButtonCategory.ENDLESS_BONUS;
			buttons[idx].type = types[idx];
		}
		buttonUpdte = 1;
		i = numViews.Length;
		nums = new Num[i][];
		for (int idx=0; idx<i; idx++) {
			nums[idx] = new Num[DIGITS[idx]];
			for (int n=0; n<DIGITS[idx]; n++) {
				GameObject obj = Num.Instantiate(numViews[idx], depth);
				Num digit = obj.GetComponentInChildren<Num>();
				nums[idx][n] = digit;
			}
		}
		numUpdate = 1;
	}
	
	// Update is called once per frame
	public void Update()
	{
		if (buttonUpdte == 1) {
			buttonUpdte = 2;
			for (int idx=0; idx<buttons.Length; idx++) {
				buttons[idx].positionX = pos[idx][0];
				buttons[idx].positionY = pos[idx][1];
				buttons[idx].touch = true;
			}
		}
		if (numUpdate == 1) {
			numUpdate = 2;
			// Before SetNum, numcounts is null and the pass ends without drawing.
			if (numcounts != null) {	// åÉùÜ¦åÉÔ
				for (int i=0; i<numViews.Length; i++) {
					if (Utility.IsActiveNums(nums[i])) {
						Utility.UpdateNumsDigitL(ref nums[i], numcounts[i], DIGITS[i], 1);
						Utility.UpdateNumsPosition(ref nums[i], ref numViews[i], false, 0, -1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only ENDLESS_BONUS with ENDLESSBONUS_GET acts, and it closes the dialog.
	/// </summary>
	public void OnRelease(Consts.ButtonCategory category, Consts.ButtonType type)
	{
		lock(this) {
			switch (category) {
			case Consts.ButtonCategory.ENDLESS_BONUS:
				switch (type) {
				case Consts.ButtonType.ENDLESSBONUS_GET:
					Show(false);
					break;
				}
				break;
			}
		}
	}
	
	public void SetNum()
	{
		int i = numViews.Length;
		if (numcounts == null) numcounts = new int[i];
		for (int idx=0; idx<numcounts.Length; idx++) {
			numcounts[idx] = BONUSES[idx];
		}
		numUpdate = 1;
	}

	public void Show(bool show)
	{
		StartCoroutine(ShowAnim(show));
	}

	public bool IsShow()
	{
		return dialog.activeSelf;
	}

	public void OnBackKey()
	{
		// The back key acts like pressing the get button.
		OnRelease(Consts.ButtonCategory.ENDLESS_BONUS, Consts.ButtonType.ENDLESSBONUS_GET);
	}

	IEnumerator ShowAnim(bool show)
	{
		if (show) {
			dialog.SetActive(true);
			fade.SetActive(true);
			StartCoroutine(animDialog.SCALEIN());
			StartCoroutine(animShadow.FADEIN());
			gameManager.AddPopupDialog(this);
			if (OnOpen != null) OnOpen();
			yield return new WaitForSeconds(0.2F);
		} else {
			if (dialog.activeSelf) {
				StartCoroutine(animDialog.SCALEOUT());
			}
			if (fade.activeSelf) {
				StartCoroutine(animShadow.FADEOUT());
			}
			gameManager.RemovePopupDialog(this);
			if (OnClose != null) OnClose();
			yield return new WaitForSeconds(0.2F);
			dialog.SetActive(false);
			fade.SetActive(false);
		}
	}
}
