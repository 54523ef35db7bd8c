/*
 * Waits for the boot animation, then either fades the logo in and out with half-second gaps or
 * just waits half a second, and finally sets finished.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// スプラッシュ画面を制御するマネージャ
/// </summary>
public class SplashManager
	: MonoBehaviour
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public SplashManager()
	{
	}
	
	/// <summary>
	/// Unityゲームオブジェクト更新コールバック
	/// </summary>
	public void Update()
	{
		// StartCoroutine runs Splash up to its first yield at once, so check is already true on
		// the next Update and only one coroutine starts.
		if (check) { return; }
		StartCoroutine(Splash());
	}
	
	/// <summary>
	/// スプラッシュ画面再生完了
	/// </summary>
	public bool finished { get { return finish;}}
	
	public UIRootScale rootScale;
	public Anim animFENBERA;
	public Anim animSOLMENIX;
	public Anim animLOGO;

	private bool check = false;
	private bool finish = false;
	private IEnumerator Splash()
	{
		check = true;
		
		//ブートアニメ完了待ち
		while (!rootScale.finished)
		{
			yield return new WaitForEndOfFrame();
		}

		// Example: with the splash on, the time is 0.5 + fade-in + 0.5 + fade-out + 0.5 seconds.
		if (Define.USE_SCENE_SPLASH) {
			yield return new WaitForSeconds(0.5f);	//フレームをずらす
			StartCoroutine(animLOGO.FADEIN());
			yield return new WaitForSeconds(animLOGO.tweenINAlpha.duration);
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(animLOGO.FADEOUT());
			yield return new WaitForSeconds(animLOGO.tweenOUTAlpha.duration);
			yield return new WaitForSeconds(0.5f);
		}else{
			//スプラッシュをスキップして、何もしない
			yield return new WaitForSeconds(0.5f);
		}
		
		//スプラッシュ完了
		finish = true;
	}
}
