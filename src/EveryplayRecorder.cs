using UnityEngine;

/// <summary>
/// Records play through Everyplay and shares the recording with the stage and score.
/// </summary>
public class EveryplayRecorder : MonoBehaviour
{
	public bool RecordAvailable { get { return Everyplay.IsRecordingSupported(); } }

	// True once a recording was made in this run.
	public bool RecordEnable { get; private set; }

	public void StartRecording()
	{
		if (!RecordAvailable) return;
		Everyplay.StartRecording();
		RecordEnable = true;
	}

	public void StopRecording()
	{
		Everyplay.StopRecording();
	}

	public void Share(int stage, long score)
	{
		Everyplay.SetMetadata("stage", stage);
		Everyplay.SetMetadata("score", score);
		Everyplay.ShowSharingModal();
	}
}
