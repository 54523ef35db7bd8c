using UnityEngine;

/// <summary>
/// Facts about the installed app.
/// </summary>
public static class Platform
{
	public static string bundleID()
	{
		return Application.identifier;
	}
}
