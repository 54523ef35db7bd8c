using UnityEngine;

/// <summary>
/// The option dialog's window; the game only keeps a reference to it.
/// </summary>
public class OptionWindow : MonoBehaviour {
}
