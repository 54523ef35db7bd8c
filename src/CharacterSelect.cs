using UnityEngine;

/// <summary>
/// The character list: one tap per character (locked ones show "???" and ignore taps) and a
/// close tap. GameManager reads selected and canceled.
/// </summary>
public class CharacterSelect : MonoBehaviour, IEventConfig
{
	public PopupDialog.CallBack OnSelect { get; set; }

	public GameObject dialog = null;
	public Tap tapClose = null;
	public Tap[] taps = null;

	UILabel[] labels;
	bool[] locked;
	int selectedId = -1;
	bool isCanceled = false;

	void Awake()
	{
		// Area 0 is close; character i is area i + 1.
		Component[] parts = new Component[taps.Length + 1];
		parts[0] = tapClose;
		taps.CopyTo(parts, 1);
		PopupDialog.Attach(dialog, this, parts);
		labels = new UILabel[taps.Length];
		locked = new bool[taps.Length];
		for (int i = 0; i < taps.Length; i++) {
			labels[i] = taps[i].gameObject.AddComponent<UILabel>();
		}
	}

	public void Open(Character[] characters, Storage storage)
	{
		for (int i = 0; i < taps.Length; i++) {
			taps[i].gameObject.SetActive(i < characters.Length);
			if (i >= characters.Length) continue;
			locked[i] = storage.LoadUnlockCharaList(i) == 0 && i > 0;
			labels[i].text = locked[i] ? "???" : characters[i].title;
		}
		selectedId = -1;
		isCanceled = false;
		dialog.SetActive(true);
	}

	public void OnRelease(int taparea)
	{
		if (taparea == 0) {
			Cancel();
		} else if (!locked[taparea - 1]) {
			selectedId = taparea - 1;
			OnSelect();
		}
	}

	/// <summary>
	/// The id of the character last tapped, once; -1 when none.
	/// </summary>
	public int selected
	{
		get { int id = selectedId; selectedId = -1; return id; }
	}

	/// <summary>
	/// True once after Cancel.
	/// </summary>
	public bool canceled
	{
		get { bool c = isCanceled; isCanceled = false; return c; }
	}

	public void Cancel()
	{
		dialog.SetActive(false);
		isCanceled = true;
	}

	public bool IsOpen()
	{
		return dialog.activeSelf;
	}
}
