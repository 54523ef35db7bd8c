/*
 * Part of the scene's game manager that reacts to callbacks: ad-movie status events, dialog
 * buttons, popup dialog bookkeeping, score board filling and option page paging. Popup dialogs are
 * kept in popupDialogStack, where the last entry is the frontmost and the only one that receives
 * the back key. Movie status events share reloadingAdContinue and reloadingAdContinueRoutine with
 * the continue-by-ad flow, and each finished or failed movie ends in MovieRewardSuccess or
 * MovieRewardError.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using RuntimePlatform = UnityEngine.RuntimePlatform;


/// <summary>
/// シーンに配置して使用するゲームマネージャです。
/// 開始処理、終了処理を管理します。
/// </summary>
public partial class GameManager
	: MonoBehaviour
	, IButtonConfig
	, IEventConfig
{
	/// <summary>
	/// Snapshot of a tap: the area number plus the real time since startup when the struct was
	/// built, which Time.timeScale does not affect.
	/// </summary>
	private struct TapInfo
	{
		public readonly float time;
		public readonly int area;
		
		public TapInfo(int taparea)
		{
			time = Time.realtimeSinceStartup;
			area = taparea;
		}
	}
	private enum PurchaseSequence
	{
		INIT,
		PURCHASING,
		SUCCESS,
		CANCEL,
		ERROR
	}

	private delegate void InterstitialClosedCallback();
	
	#region Adfurikun MovieReward Callback
	/// <summary>
	/// アドちょこムービーのコールバックはこちら
	/// </summary>
	/// <param name="vars">callback引数</param>
	public void MovieRewardCallback(ArrayList vars){
		Debug.Log ("ADFURIKUN,MovieRewardCallback(" + vars + ")");
		
		// 引数取得
		int movieStatus = (int)vars[0];
		string adNetworkKey = (string)vars[1];
		string adLabel = (string)vars[2];
		
		//動画のステータス取得
		AdfurikunMovieRewardUtility.ADF_MovieStatus status = (AdfurikunMovieRewardUtility.ADF_MovieStatus)movieStatus;
		
		switch(status) {
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.StartPrepare:
			AddLog("ADFURIKUN," + adNetworkKey + ":準備開始");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.PrepareSuccess:
			AddLog("ADFURIKUN," + adNetworkKey + ":準備完了(" + adLabel + ")");
			// Only a continue waiting on this network plays the movie at once; otherwise the event
			// is only logged.
			if(showsAdContinue && showsAdRewardType == MobileAdsManager.MovieRewardType.Adfurikun) {
				// The reload flag and the retry coroutine are cleared before the loading popup is
				// hidden, so the retry cannot run again once the movie is ready.
				reloadingAdContinue = false;
				if(reloadingAdContinueRoutine != null) {
					StopCoroutine(reloadingAdContinueRoutine);
					reloadingAdContinueRoutine = null;
				}
				HidePopupLoading(null);
				adfurikunMovieRewardUtility.playMovieReward();
			}
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.PrepareFailure:
			AddLog("ADFURIKUN," + adNetworkKey + ":準備失敗");
			// A failed preparation ends a waiting continue through the error path; outside a
			// continue it is only logged.
			if(showsAdContinue && showsAdRewardType == MobileAdsManager.MovieRewardType.Adfurikun) {
				reloadingAdContinue = false;
				if(reloadingAdContinueRoutine != null) {
					StopCoroutine(reloadingAdContinueRoutine);
					reloadingAdContinueRoutine = null;
				}
				HidePopupLoading(null);
				MovieRewardError();
			}
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.PlayStart:
			//一度再生されると、再度準備をしない限り再生開始しない
			AddLog("ADFURIKUN," + adNetworkKey + ":再生開始");
			// This cleanup runs regardless of showsAdContinue, so any start of playback ends a
			// pending reload.
			reloadingAdContinue = false;
			if(reloadingAdContinueRoutine != null) {
				StopCoroutine(reloadingAdContinueRoutine);
				reloadingAdContinueRoutine = null;
			}
			HidePopupLoading(null);
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.PlayFinishedAll:
			AddLog("ADFURIKUN," + adNetworkKey + ":再生完了");
			MovieRewardSuccess();
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.PlayError:
			AddLog("ADFURIKUN," + adNetworkKey + ":再生失敗");
			MovieRewardError();
			break;
		// Unknown status values are treated as errors.
		default:
			AddLog("ADFURIKUN," + adNetworkKey + ":不明(" + status + ")");
			MovieRewardError();
			return;
		}
	}
	
	#endregion


	/**
	 * ストアレビュー促進ダイアログを表示
	 */
	void ShowStoreReviewDialog()
	{
		var dialog = Utility.LocalizeText("STORE-REVIEW-DIALOG");
		var title  = Utility.LocalizeText("STORE-REVIEW-DIALOG-TITLE");
		messageDialog.SetType(MessageDialog.MessageDialogType.THREE_BUTTON, MessageDialog.MessageDialogColor.NORMAL);
		messageDialog.SetText(dialog, title);
		messageDialog.SetThreeButtonLabel(
			Utility.LocalizeText("STORE-REVIEW-DIALOG-BUTTONA"),
			Utility.LocalizeText("STORE-REVIEW-DIALOG-BUTTONB"),
			Utility.LocalizeText("STORE-REVIEW-DIALOG-BUTTONC"));
		// B is the cancel button and gets no handler, so only A and C record that the review
		// prompt is done; A also opens the store page.
		messageDialog.SetCancelButton(MessageDialog.ThreeButton.B);
		messageDialog.OnButtonAClicked = delegate {
			Utility.OpenStorePage();
			storage.SaveStoreReviewEnd(true);
		};
		messageDialog.OnButtonCClicked = delegate {
			storage.SaveStoreReviewEnd(true);
		};
		messageDialog.Show(true);
	}



	/**
	 * キャラクター解放ダイアログを表示
	 */
	void ShowCharacterUnlockDialog(int charaNo, int check, int value, bool isUnlock)
	{
		// charaNo indexes characters directly and must be within its range.
		characterDialog.SetCharacter(characters[charaNo], check, value, isUnlock, storage);
		characterDialog.OnCharaChange = OnCharacterUnlockDialogSelected;
		characterDialog.Show(true);
	}
	
	/**
	 * キャラクター解放ダイアログ.selectをタップしたときに呼ばれるメソッド
	 */
	void OnCharacterUnlockDialogSelected(int selectedId)
	{
		// Selecting in the dialog swaps the character used by automata immediately.
		automata.character = characters [selectedId];
	}
	
	/**
	 * キャラクター設定画面を開いたときに呼ばれるメソッド
	 */
	void CharacterDialogOpen()
	{
		manageSound.PlayPaperIN();
	}
	
	/**
	 * キャラクター解放ダイアログを閉じたときに呼ばれるメソッド
	 */
	void CharacterDialogClose()
	{
		manageSound.PlayPaperOUT();
	}
	
	/**
	 * キャラクター解放ダイアログ.selectをタップしたときに呼ばれるメソッド
	 */
	void CharacterDialogSelect()
	{
		manageSound.PlayEquipON();
	}
	
	/**
	 * キャラクター解放ダイアログ.キャラクターをタップしたときに呼ばれるメソッド
	 */
	void CharacterButtonSelect()
	{
		manageSound.PlaySelect();
	}
	

	/**
	 * Everyplay利用有無チェックダイアログを表示
	 */
	public void ShowEveryplayDialog()
	{
		var dialog = Utility.LocalizeText("NEXTUSE-EVERYPLAY");
		var title  = Utility.LocalizeText("OPTION-SWITCH-EVERYPLAY");
		messageDialog.SetType(MessageDialog.MessageDialogType.YES_NO, MessageDialog.MessageDialogColor.NORMAL);
		messageDialog.SetText(dialog, title);
		// Only Yes stores the setting; No just plays the cancel sound and leaves the stored value
		// as it was.
		messageDialog.OnYesClicked = new MessageDialog.CallBack(this.EveryplayDialogYesClicked);
		messageDialog.OnNoClicked = new MessageDialog.CallBack(this.EveryplayDialogNoClicked);
		manageSound.PlayPaused();
		messageDialog.Show(true);
	}

	/**
	 * Everyplayダイアログでyesを押したときに呼ばれる
	 */
	void EveryplayDialogYesClicked()
	{
		manageSound.PlayOK();
		storage.SaveEverPlay(true);
	}
	
	/**
	 * Everyplayダイアログでnoを押したときに呼ばれる
	 */
	void EveryplayDialogNoClicked()
	{
		manageSound.PlayCancel();
	}
	
	
	/**
	 * ポップアップダイアログの登録
	 */
	public void AddPopupDialog(MonoBehaviour dialog)
	{
		popupDialogStack.Add(dialog);
	}

	/**
	 * ポップアップダイアログの登録解除
	 */
	public void RemovePopupDialog(MonoBehaviour dialog)
	{
		// Removing from an empty stack only warns and returns.
		if (popupDialogStack.Count == 0)
		{
			Debug.LogWarning("popupDialogStack is empty.");
			return;
		}
		
		// A dialog that is not the frontmost is logged as an error but is still removed from
		// wherever it sits in the list.
		if (popupDialogStack[popupDialogStack.Count - 1] != dialog)
		{
			Debug.LogError("dialogStack[dialogStack.Count - 1] != " + dialog);
		}
		popupDialogStack.Remove (dialog);
	}
	
	/**
	 * ポップアップダイアログのキャンセル
	 */
	public void CancelPopupDialog()
	{
		// With no dialog open the back key does nothing here.
		if (IsPopupDialogNotEmpty())
		{
			//一番前のダイアログにbackを通知
			popupDialogStack[popupDialogStack.Count - 1].SendMessage("OnBackKey");
		}
	}
	
	/**
	 * ポップアップダイアログが存在するかどうか
	 */
	public bool IsPopupDialogNotEmpty()
	{
		return popupDialogStack.Count > 0;
	}
	
	

	private void SetScoreBoardNum(int i)
	{
		var isModeNormal = IsGameModeNormal();
		int depthINT = GetDepthINT();
		int depthDEC = GetDepthDEC();
		long score = GetFinalScore();
		// Only board 0 can show a new record. Example: oldHighScore 1200 and score 1500 give diff
		// 300; diff stays -99 when there is no record or oldHighScore is -99.
		bool isNewRecord = oldHighScore < score && 0 == i ;
		long diff = -99;
		if (isNewRecord && oldHighScore != -99) {
			diff = score - oldHighScore;
		}
		// Normal mode shows the 1-based mission number; other modes show 0.
		int stage = isModeNormal ? missionNo + 1 : 0;
		// Values are positional, so their order here decides what each board slot shows.
		scoreborads [i].SetNum (new long[] {
			countRUBY,
			countEMERALD,
			countSAPPHIRE,
			countORICHALCUM,
			depthINT,depthDEC, 
			score ,diff,
			stage,
			endlessbonus
		});
	}


   
	/**
	 * Everyplayのオンオフ切り替え
	 */
	public void OnEverPlay()
	{
		// Toggle changes are saved only while the sequence is STAGEINFOWAIT; UIToggle.current is
		// the toggle that fired this call.
		if (sequence == Consts.GameSequence.STAGEINFOWAIT)
		{
			manageSound.PlaySwithing();
			storage.SaveEverPlay( UIToggle.current.value );
		}
    }
	
    void UpdateOptionPage(int i)
	{
        // Passing 0 refreshes the arrow buttons without moving the page or playing a sound.
        if (0 != i)
		{
            manageOptions.Move(i);
		}
        if (0 != i)
		{
			// 項目移動時に音を再生する
            manageSound.PlayPaperIN();
		}

		// Button 1 is hidden on the first page and button 2 on the last page.
		int buttonIndex = (int)Consts.ButtonCategory.OPTION_PAGE;
        ButtonObject(buttonIndex, 1).SetActive(!manageOptions.IsFirstPage());
        ButtonObject(buttonIndex, 2).SetActive(!manageOptions.IsLastPage());
    }

   
 
    void OnGUI()
	{
    }
}
