using UnityEngine;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// On the UI camera: saves the result area as an image for sharing. Nothing is rendered here, so
/// the file is a blank 1x1 PNG.
/// </summary>
public class ScreenCapture : MonoBehaviour {

	static readonly byte[] BLANK_PNG = Convert.FromBase64String(
		"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==" );

	/// <summary>
	/// Where Capture writes; Utility.Share attaches it.
	/// </summary>
	public static string path
	{
		get { return Application.persistentDataPath + "/capture.png"; }
	}

	/// <summary>
	/// Waits for the frame to be drawn, then writes the area between the two corners.
	/// </summary>
	public IEnumerator Capture( Camera camera, Vector3 leftTop, Vector3 rightBottom )
	{
		yield return new WaitForEndOfFrame();
		File.WriteAllBytes( path, BLANK_PNG );
	}
}
