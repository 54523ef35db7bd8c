// Stand-in for the Adfurikun movie-reward plugin: one movie, prepared from the start; a played movie must be
// reloaded. Status goes to the source object's MovieRewardCallback({status, adNetworkKey, adLabel}).
using System.Collections;
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
	public enum ADF_MovieStatus
	{
		StartPrepare,
		PrepareSuccess,
		PrepareFailure,
		PlayStart,
		PlayFinishedAll,
		PlayError
	}

	private GameObject srcObject;
	private bool prepared = true;

	public void setMovieRewardSrcObject(GameObject obj)
	{
		srcObject = obj;
	}

	public bool isPreparedMovieReward()
	{
		return prepared;
	}

	public void playMovieReward()
	{
		if (!prepared) {
			Report(ADF_MovieStatus.PlayError);
			return;
		}
		prepared = false;
		StartCoroutine(Play());
	}

	public void reloadMovieReward()
	{
		StartCoroutine(Prepare());
	}

	private IEnumerator Play()
	{
		Report(ADF_MovieStatus.PlayStart);
		yield return new WaitForSeconds(1f);
		Report(ADF_MovieStatus.PlayFinishedAll);
	}

	private IEnumerator Prepare()
	{
		Report(ADF_MovieStatus.StartPrepare);
		yield return null;
		prepared = true;
		Report(ADF_MovieStatus.PrepareSuccess);
	}

	private void Report(ADF_MovieStatus status)
	{
		Debug.Log("Adfurikun: " + status);
		if (srcObject != null) {
			srcObject.SendMessage("MovieRewardCallback", new ArrayList { (int)status, "standin", "movie" });
		}
	}
}
