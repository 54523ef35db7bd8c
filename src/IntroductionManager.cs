/*
 * Plays the intro demo once the boot animation finishes: it shows a cycling loading label, waits
 * for another component to call StartScroll, then shows the localized intro text and sets finished
 * after the label animation plus two seconds. The finished flag can also be set early by a release
 * on the skip area while skipping is enabled.
 */
using System.Collections;
using UnityEngine;


/// <summary>
/// イントロデモを管理します。
/// シーンに配置された状態で再生を開始します。
/// </summary>
public class IntroductionManager
	: MonoBehaviour
	, IEventConfig
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public IntroductionManager()
	{
	}

	/// <summary>
	/// Unity ゲームオブジェクト初期化コールバックメソッド
	/// </summary>
	public void Start()
	{
		isScroll = false;
		bootLoading.SetActive(false);
		skipLabel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Unity ゲームオブジェクト更新コールバックメソッド
	/// </summary>
	public void Update()
	{
		// check makes the coroutine start only once, on the first Update.
		if (check) { return; }
		check = true;
		StartCoroutine(Introduction());
	}

	/// <summary>
	/// イントロデモが再生完了したかどうか
	/// </summary>
	public bool finished { get { return finish;} }
	
	public UIRootScale rootScale;
	public Anim introductionAnim;
	public GameObject bootLoading;
	public UILabel skipLabel;
	public UILabel introLabel;
	public Anim animLabelIntro;
	
	private bool check = false;
	private bool finish = false;
	private bool canSkip = false;
	private bool isScroll = false;
	
	/// <summary>
	/// リリースしたときに呼ばれる
	/// </summary>
	/// <param name="taparea">タップした位置</param>
	public void OnRelease(int taparea)
	{
		if (!canSkip) { return; }

		// Only tap area 7777 skips; this sets finished, but the coroutine keeps running and sets
		// it again later.
		if (7777 == taparea)
		{
			finish = true; //強制的にイントロ終了
		}
	}
	
	public void SetCanSkip(bool flg)
	{
		this.canSkip = flg;
	}

	public void StartScroll()
	{
		this.isScroll = true;
	}

	/// <summary>
	/// イントロデモを再生するコルーチン
	/// </summary>
	private IEnumerator Introduction()
	{
		//ブートアニメ完了待ち
		while (!rootScale.finished)
		{
			yield return new WaitForEndOfFrame();
		}
		
		//ロード中ローディング表示開始
		bootLoading.SetActive(true);
		StartCoroutine(UpdateLoadingLabel());

		// Waits until StartScroll is called; until then the loading label keeps animating.
		while (!this.isScroll)
		{
			yield return null;
		}

		// Hiding bootLoading ends UpdateLoadingLabel at its next one-second check.
		bootLoading.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		
		introLabel.text = Utility.LocalizeText("INTRO-DEMO");
		// The skip label shows canSkip as it is at this moment; later SetCanSkip calls do not
		// change it.
		skipLabel.gameObject.SetActive(canSkip);
		
		StartCoroutine(animLabelIntro.IN());
		// The total wait is the tween duration plus 2 seconds before finished becomes true.
		yield return new WaitForSeconds(animLabelIntro.tweenINPosition.duration);
		yield return new WaitForSeconds(2.0f);
			
		
		finish = true;
	}

	/// <summary>
	/// 「LOADING.・」表示用
	/// </summary>
	private IEnumerator UpdateLoadingLabel()
	{
		//1フレーム待つのはbootLoadingがアクティブになるのを待つため
		yield return null;
		
		TextMesh loadingText = bootLoading.GetComponentInChildren<TextMesh>();
		var base_label = "LOADING";
		var add_labels = new string[]{
			string.Empty,
			".",
			"..",
			"...",
		};
		
		var count = 0;
		// Example: count 5 gives 5 % 4 = 1 and shows "LOADING."; the text changes once per second.
		while (loadingText.gameObject.activeInHierarchy)
		{
			//表示更新
			loadingText.text = base_label + add_labels[count % add_labels.Length];
			
			//カウントアップして１秒待つ
			count ++;
			yield return new WaitForSeconds(1.0f);
		}
	}
}
