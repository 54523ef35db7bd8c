using UnityEngine;

/// <summary>
/// The reservoir's gem assets. GameManager only declares a field of this type; nothing fills it.
/// </summary>
public class GemAssets : MonoBehaviour {
}
