/*
 * Shows a modal info dialog for one Consts.InfoType. SetQuavolix fills the icon, title and text
 * from the enum name. Show runs a coroutine that activates the dialog and shadow, plays their
 * scale and fade, and registers with gameManager. Hiding unregisters at once and deactivates both
 * objects after 0.2 seconds. The back key and close both invoke OnClose before hiding.
 */
using UnityEngine;
using System.Collections;

public class QuavolixDialog : MonoBehaviour
{
	public delegate void CallBack();
	public CallBack OnClose { get; set; }

	public GameObject dialog = null;
	public GameObject fade = null;
	public UILabel title = null;
	public UILabel explain = null;
	public UISprite sprite = null;
	public Anim animDialog = null;
	public Anim animShadow = null;
	
	public GameManager gameManager;
	
	// Use this for initialization
	public void Start()
	{
	}

	public void SetQuavolix(Consts.InfoType type)
	{
		// Only GEM gets the "-ALL" suffix, so GEM yields "GAMEINFO-ICON-GEM-ALL" and other types
		// yield "GAMEINFO-ICON-" plus their name.
		sprite.spriteName = "GAMEINFO-ICON-" + type + (type == Consts.InfoType.GEM ? "-ALL" : string.Empty);
		title.text = Utility.LocalizeText("QUAVOLIX-" + type + "-TITLE");
		explain.text = Utility.LocalizeText("QUAVOLIX-" + type + "-EXPLAIN");
	}

	public void Show(bool show)
	{
		StartCoroutine(ShowAnim(show));
	}

	IEnumerator ShowAnim(bool show)
	{
		if (show) {
			dialog.SetActive(true);
			fade.SetActive(true);
			StartCoroutine(animDialog.SCALEIN());
			StartCoroutine(animShadow.FADEIN());
			gameManager.AddPopupDialog(this);
			yield return new WaitForSeconds(0.2F);
		} else {
			// Out animations run only for parts that are currently visible.
			if (dialog.activeSelf) {
				StartCoroutine(animDialog.SCALEOUT());
			}
			if (fade.activeSelf) {
				StartCoroutine(animShadow.FADEOUT());
			}
			gameManager.RemovePopupDialog(this);
			yield return new WaitForSeconds(0.2F);
			dialog.SetActive(false);
			fade.SetActive(false);
		}
	}

	public bool IsShow()
	{
		return dialog.activeSelf;
	}

	public void OnBackKey()
	{
		OnCloseHandler();
	}
	
	public void OnCloseHandler()
	{
		if (OnClose != null) OnClose();
		Show(false);
	}
}
