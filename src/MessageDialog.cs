using UnityEngine;
using System.Collections;

/// <summary>
/// What the popups share: the dialog shown with its animations, a place on GameManager's popup stack
/// while open, taps and the back key.
/// </summary>
public class PopupDialog : MonoBehaviour, IEventConfig
{
	public delegate void CallBack();
	public CallBack OnOpen { get; set; }
	public CallBack OnClose { get; set; }

	public GameObject dialog = null;
	public GameObject fade = null;
	public Anim animDialog = null;
	public Anim animShadow = null;

	public GameManager gameManager;

	bool visible = false;

	/// <summary>
	/// The tap area the back key presses.
	/// </summary>
	protected int cancel = 0;

	/// <summary>
	/// Puts the parts (labels, taps) inside dialog, so they show and hide with it, and hides it. A
	/// Tap's area is its index in parts.
	/// </summary>
	public static void Attach(GameObject dialog, IEventConfig config, params Component[] parts)
	{
		for (int i = 0; i < parts.Length; i++) {
			parts[i].transform.SetParent(dialog.transform, false);
			Tap tap = parts[i] as Tap;
			if (tap != null) {
				tap.taparea = i;
				tap.SetEventConfig(config);
			}
		}
		dialog.SetActive(false);
	}

	protected void Init(params Component[] parts)
	{
		Attach(dialog, this, parts);
		fade.SetActive(false);
	}

	/// <summary>
	/// Opening again while open, or closing while closed, does nothing, so the stack and the
	/// callbacks see each change once.
	/// </summary>
	public void Show(bool b)
	{
		if (b == visible) return;
		visible = b;
		if (b) {
			dialog.SetActive(true);
			fade.SetActive(true);
			StartCoroutine(animDialog.SCALEIN());
			StartCoroutine(animShadow.FADEIN());
			gameManager.AddPopupDialog(this);
			if (OnOpen != null) OnOpen();
		} else {
			StartCoroutine(animDialog.SCALEOUT());
			StartCoroutine(animShadow.FADEOUT());
			gameManager.RemovePopupDialog(this);
			if (OnClose != null) OnClose();
			StartCoroutine(Hide());
		}
	}

	// Runs on this always-active object; the objects go once the out-animations have played,
	// unless the dialog was opened again meanwhile.
	IEnumerator Hide()
	{
		yield return new WaitForSeconds(0.2F);
		if (!visible) {
			dialog.SetActive(false);
			fade.SetActive(false);
		}
	}

	public bool IsShow()
	{
		return visible;
	}

	public void OnBackKey()
	{
		OnRelease(cancel);
	}

	public void OnRelease(int taparea)
	{
		// Taps during the close animation are ignored.
		if (visible) OnTap(taparea);
	}

	protected virtual void OnTap(int taparea)
	{
		Show(false);
	}
}

/// <summary>
/// The generic message: a title and text with Yes/No, OK, Close or three labelled buttons, each
/// calling its callback once.
/// </summary>
public class MessageDialog : PopupDialog
{
	public enum MessageDialogType { YES_NO, OK_ONLY, CLOSE_BUTTON, THREE_BUTTON }
	public enum MessageDialogColor { NORMAL, ALERT }
	public enum ThreeButton { A, B, C }

	public CallBack OnYesClicked { get; set; }
	public CallBack OnNoClicked { get; set; }
	public CallBack OnOKClicked { get; set; }
	public CallBack OnCloseClicked { get; set; }
	public CallBack OnButtonAClicked { get; set; }
	public CallBack OnButtonBClicked { get; set; }
	public CallBack OnButtonCClicked { get; set; }

	public UILabel title = null;
	public UILabel message = null;
	public UISprite frame = null;
	public Tap tapYes = null;
	public Tap tapNo = null;
	public Tap tapOK = null;
	public Tap tapClose = null;
	public Tap tapA = null;
	public Tap tapB = null;
	public Tap tapC = null;

	Tap[] taps;
	UILabel[] labels;

	/// <summary>
	/// Per type: its first and last button (index into taps) and the one the back key presses.
	/// </summary>
	static readonly int[][] BUTTONS = new int[][] {
		new int[] {0, 1, 1},	// YES_NO: back = No
		new int[] {2, 2, 2},	// OK_ONLY
		new int[] {3, 3, 3},	// CLOSE_BUTTON
		new int[] {4, 6, 5},	// THREE_BUTTON: back = B unless SetCancelButton says otherwise
	};
	const int A = 4;

	void Awake()
	{
		taps = new Tap[] { tapYes, tapNo, tapOK, tapClose, tapA, tapB, tapC };
		labels = new UILabel[3];
		for (int i = 0; i < labels.Length; i++) {
			labels[i] = taps[A + i].gameObject.AddComponent<UILabel>();
		}
		Init(tapYes, tapNo, tapOK, tapClose, tapA, tapB, tapC, title, message, frame);
	}

	public void SetType(MessageDialogType type, MessageDialogColor color)
	{
		int[] b = BUTTONS[(int)type];
		for (int i = 0; i < taps.Length; i++) {
			taps[i].gameObject.SetActive(i >= b[0] && i <= b[1]);
		}
		cancel = b[2];
		frame.spriteName = "DIALOG-FRAME-" + color;
	}

	public void SetText(string text, string title)
	{
		message.text = text;
		this.title.text = title;
	}

	public void SetThreeButtonLabel(string a, string b, string c)
	{
		labels[0].text = a;
		labels[1].text = b;
		labels[2].text = c;
	}

	public void SetCancelButton(ThreeButton button)
	{
		cancel = A + (int)button;
	}

	public bool IsVisible()
	{
		return IsShow();
	}

	protected override void OnTap(int taparea)
	{
		CallBack[] calls = new CallBack[] { OnYesClicked, OnNoClicked, OnOKClicked, OnCloseClicked, OnButtonAClicked, OnButtonBClicked, OnButtonCClicked };
		// Cleared first: the callback may set up the next message, and no stale one fires for it.
		OnYesClicked = OnNoClicked = OnOKClicked = OnCloseClicked = OnButtonAClicked = OnButtonBClicked = OnButtonCClicked = null;
		Show(false);
		if (calls[taparea] != null) calls[taparea]();
	}
}
