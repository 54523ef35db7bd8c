using System;

/// <summary>
/// A character's name and bonuses: a new unlock, a character picked to use (both offer select), or
/// a hint of the progress toward unlocking it.
/// </summary>
public class CharacterDialog : PopupDialog
{
	public CallBack OnSelect { get; set; }
	public Action<int> OnCharaChange { get; set; }

	public UILabel title = null;
	public UILabel status = null;
	public UILabel message = null;
	public Tap tapClose = null;
	public Tap tapSelect = null;

	int id;

	void Awake()
	{
		Init(tapClose, tapSelect, title, status, message);
	}

	/// <summary>
	/// check/value is the unlock progress shown when isUnlock is false. Showing a newly unlocked
	/// character marks it seen.
	/// </summary>
	public void SetCharacter(Character chara, int check, int value, bool isUnlock, Storage storage)
	{
		id = chara.id;
		title.text = chara.title;
		status.text = string.Format(Utility.LocalizeText("CHARACTER-STATUS"), chara.power, chara.battery, chara.alchemy);
		bool isNew = storage.LoadUnlockCharaList(id) == Define.AUTOMATA_UNLOCK_NEW;
		if (isUnlock) {
			message.text = isNew ? Utility.LocalizeText("CHARACTER-NEW") : string.Empty;
		} else {
			message.text = string.Format(Utility.LocalizeText("CHARACTER-NEXT"), check, value);
		}
		tapSelect.gameObject.SetActive(isUnlock);
		if (isNew) storage.SaveUnlockCharaList(id, 1);
	}

	protected override void OnTap(int taparea)
	{
		if (taparea == 1) {
			OnCharaChange(id);
			OnSelect();
		}
		Show(false);
	}
}
