// Stand-in for the Everyplay SDK (gameplay recording and sharing): times the recording, keeps its metadata
// and logs the upload it would make.
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
	private static float startTime = -1f;
	private static float length;
	private static readonly Dictionary<string, object> metadata = new Dictionary<string, object>();

	// The stand-in can always record (it keeps only the recording's length).
	public static bool IsRecordingSupported()
	{
		return true;
	}

	public static void StartRecording()
	{
		startTime = Time.time;
		metadata.Clear();
		Debug.Log("Everyplay: recording started");
	}

	public static void StopRecording()
	{
		if (startTime < 0f) return;
		length = Time.time - startTime;
		startTime = -1f;
		Debug.Log("Everyplay: recording stopped, " + length.ToString("0.0") + " s");
	}

	public static void SetMetadata(string key, object value)
	{
		metadata[key] = value;
	}

	public static void ShowSharingModal()
	{
		List<string> tags = new List<string>();
		foreach (KeyValuePair<string, object> m in metadata) tags.Add(m.Key + "=" + m.Value);
		Debug.Log("Everyplay: would upload a " + length.ToString("0.0") + " s video {" + string.Join(", ", tags) + "}");
	}
}
