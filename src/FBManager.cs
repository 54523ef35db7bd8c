using UnityEngine;

/// <summary>
/// The scene's Facebook component; the SDK itself is set up by GameManager (FB.Init).
/// </summary>
public class FBManager : MonoBehaviour
{
}
