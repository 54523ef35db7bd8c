using UnityEngine;

/// <summary>
/// The scene's app-migration panel (GameManager.appMigration); the game gives it no behaviour.
/// </summary>
public class AppMigration : MonoBehaviour
{
}
