// Stand-in for NGUI's UICamera: the camera drawing the UI, and touch delivery to an object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;

	// A touch on go as NGUI delivers it: press, release, click; each only while go is active.
	public static bool Press(GameObject go)
	{
		if (!go.activeInHierarchy) return false;
		go.SendMessage("OnPress", true);
		if (go.activeInHierarchy) go.SendMessage("OnPress", false);
		if (go.activeInHierarchy) go.SendMessage("OnClick");
		return true;
	}
}
