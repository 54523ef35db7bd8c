/*
 * Runs the continue offer after a failed mission and the side services around it: the weighted
 * pick of a rewarded video ad, the paid orichalcum continue, gate unlock dialogs, the loading
 * popup, result bonuses, sharing, banner and interstitial ads, Tapjoy polling and character unlock
 * prompts. Most of this is coordinated through the shared sequence field; coroutines set it to
 * GAMESTOP while they work and then hand control back with values such as RECHARGEOUT,
 * RECHARGEWAIT, SHOPWAIT or GAMERESULTWAIT. The video continue depends on three flags,
 * showsAdContinue, reloadingAdContinue and usesRecharge. These are set in ProcessRecharge, cleared
 * by the ad callbacks, the 30 second timer or the Tapjoy poll, and read by MovieRewardSuccess and
 * MovieRewardError. The loading popup is shown and hidden only through the ShowPopupLoading and
 * HidePopupLoading pair, which keeps showLoading in step with the popup.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ゲーム管理クラス
/// </summary>
public partial class GameManager : MonoBehaviour, IButtonConfig, IEventConfig {

    //  リワード動画の再生
    private IEnumerator ProcessRecharge(bool flg, bool movieAdFlg) {
        Debug.Log("ProcessRecharge(flg=" + flg + ",movieAdFlg=" + movieAdFlg + ")");
        // GAMESTOP is set before the first yield, so other sequence-guarded code waits while this
        // coroutine runs; ShareProcess, for one, returns at once while sequence is GAMESTOP.
        sequence = Consts.GameSequence.GAMESTOP;
        if(flg) {           // リワード再開受付
            usesRecharge = true;
            manageSound.PlayOK() ;
            yield return new WaitForSeconds(0.2f) ;
            if (movieAdFlg) {           // 動画再生で再開する

                ButtonObject(Consts.ButtonCategory.CONTINUE, 1).type = Consts.ButtonType.CONTINUE_NOTUSEMOVIE;

                //  設定上有効な動画リワードから利用可能であるものをリストにする
                List<MobileAdsManager.MovieReward> usableRewards = new List<MobileAdsManager.MovieReward>();
                // A reward is a candidate only if its ratio is positive and it reports itself
                // available; the candidates keep their order in movieRewards, and that order
                // matters to the pick below.
                foreach (MobileAdsManager.MovieReward m in movieRewards) {
                    if ((m.GetRatio(m) > 0) && m.GetAvailability(m)) {
                        Debug.Log("********** MovieRewards, usableReward: " + m.type);
                        usableRewards.Add(m);
                    }
                }
                if (usableRewards.Count == 0) {
                    Debug.Log("********** MovieRewards, No usableRewards");
                }

                //  確率計算
                MobileAdsManager.MovieReward usingReward = null;
                // This is a weighted pick that needs one fresh draw per candidate. Take ratios 3
                // and 1 with a ratioSum of 4. The first draw x falls in [0,4) and picks the first
                // reward when x < 3, which is 3 times in 4. Otherwise 3 is subtracted, the next
                // draw falls in [0,1), is always 0 and picks the second reward. With no candidates
                // the loop does not run and usingReward stays null.
                int ratioSum = MobileAdsManager.MovieReward.RatioSum(usableRewards);
                Debug.Log("********** MovieRewards, ratioSum = " + ratioSum);
                foreach (MobileAdsManager.MovieReward m in usableRewards) {
                    int x = UnityEngine.Random.Range(0, ratioSum);
                    Debug.Log("********** MovieRewards, x = " + x + ", range = [0, " + ratioSum + ")");
                    if (x < m.GetRatio(m)) {
                        usingReward = m;
                        break;
                    }
                    ratioSum -= m.GetRatio(m);
                }

                //  実際に再生する動画リワード系の処理
                bool isEditor = false;
                if (isEditor) {
                    showsAdContinue = false;
                    reloadingAdContinue = false;
                    sequence = Consts.GameSequence.RECHARGEOUT;
                    KPI.Continue(gamemode, KPI.ContinueSubEvent.MovieAD, GameLevel());
                } else {
                    showsAdContinue = false;
                    reloadingAdContinue = false;
                    // Both flags are cleared first, so a late callback from an earlier attempt
                    // cannot act until a branch below sets showsAdContinue again.
                    if (usingReward != null) {
                        Debug.Log("********** MovieRewards, usingReward = " + usingReward.type);
                        showsAdRewardType = usingReward.type;
                        // RECHARGEWAIT is set before the ad starts, and success later moves it to
                        // RECHARGEOUT. The throw below leaves it at RECHARGEWAIT and ends this
                        // coroutine.
                        sequence = Consts.GameSequence.RECHARGEWAIT;

                        //  パターン毎に再生準備、コールバックなど
                        switch (usingReward.type) {
                        case MobileAdsManager.MovieRewardType.Tapjoy:
                            Debug.Log("********** MovieRewards, Tapjoyリクエスト開始");
                            ShowPopupLoading();
                            reloadingAdContinue = true;
                            showsAdContinue = true;

                            // The first callback ends the loading phase: it clears
                            // reloadingAdContinue, stops the 30 second timer if it is running and
                            // hides the popup, and on failure it reports the error. The second
                            // callback reports the outcome of the reward itself. Only the first of
                            // MovieRewardSuccess or MovieRewardError to run takes effect, because
                            // each one clears showsAdContinue.
                            manageTapjoy.ShowDirects(
                                delegate(bool succeeded) {
                                    reloadingAdContinue = false;
                                    if (reloadingAdContinueRoutine != null) {
                                        StopCoroutine(reloadingAdContinueRoutine);
                                        reloadingAdContinueRoutine = null;
                                    }
                                    HidePopupLoading();
                                    if (!succeeded) {
                                        MovieRewardError();
                                    }
                                },
                                delegate(bool succeeded) {
                                    if (succeeded) {
                                        MovieRewardSuccess();
                                    } else {
                                        MovieRewardError();
                                    }
                                }
                            );
                            Debug.Log("********** MovieRewards, available" + manageTapjoy.IsDirectsContentAvailable() +
                                ", ready=" + manageTapjoy.IsDirectsContentReady());
                            break;

                        case MobileAdsManager.MovieRewardType.Adfurikun:
                            showsAdContinue = true;
                            reloadingAdContinue = true;
                            ShowPopupLoading();
                            // A prepared video plays at once; otherwise a reload is requested. In
                            // both cases reloadingAdContinue stays true, so the timer started
                            // below raises the error if nothing clears the flag within 30 seconds.
                            if (adfurikunMovieRewardUtility.isPreparedMovieReward()) {
                                Debug.Log("********** MovieRewards,\u3000アドフリくん再生開始");
                                adfurikunMovieRewardUtility.playMovieReward();
                            } else {
                                Debug.Log("********** MovieRewards,\u3000アドフリくんリクエスト開始");
                                adfurikunMovieRewardUtility.reloadMovieReward();
                            }
                            break;

                        default:
                            throw new UnityException("********** MovieRewards, 不正な、または対応しない動画リワード");

                        }
                        // The handle is stored so that the Tapjoy loading callback can stop this
                        // timer; CoRewardReloadWaitTimer sets it back to null when the timer
                        // fires.
                        reloadingAdContinueRoutine = StartCoroutine(CoRewardReloadWaitTimer());
                    } else {
                        // No usable reward was picked, so this reports the error right away;
                        // MovieRewardError acts only while showsAdContinue is set.
                        showsAdContinue = true;
                        MovieRewardError();
                    }

                    //---- Continue

                    rechargeMovieCount++;
                    KPI.Continue(gamemode, KPI.ContinueSubEvent.MovieAD, GameLevel());
                }

            } else if (!loadsAdContinue || usesRecharge) {

                // A rechargeCount of 0 continues for free. A count of 1 or more costs that many
                // Continue items in orichalcum, and a negative count takes neither branch.
                if (rechargeCount == 0) {               // 無料
                    usesRecharge = true;
                    sequence = Consts.GameSequence.RECHARGEOUT;
                } else if (rechargeCount >= 1) {        // 有料
                	// The popup is delayed by 1 second. If UseOrichalcum finishes sooner,
                	// HidePopupLoading(loading) stops this coroutine before the popup ever
                	// appears, so a quick purchase shows no popup.
                	Coroutine loading = ShowPopupLoading(1f);

                    Network.VirtualCurrencyItem continue_item = Network.VirtualCurrencyItem.Continue;
                    // The coroutine waits on the purchase; its callback alone decides the next
                    // sequence. SUCCESS leads to RECHARGEOUT with usesRecharge set, and any other
                    // result leads back to RECHARGEWAIT with usesRecharge cleared.
                    yield return net.UseOrichalcum(new Network.VirtualCurrencyItem[] { continue_item }, rechargeCount, delegate(Network.UseOrichalcumResult result) {
                        switch (result) {
                            case Network.UseOrichalcumResult.SUCCESS:
                                KPI.OrichalcumContinue(gamemode, rechargeCount);
                                KPI.UsedOrichalcum(KPI.UsedOrichalcumType.Continue, "Continue", 
                                    Network.CalcVirtualCurrency(new Network.VirtualCurrencyItem[] { continue_item }, rechargeCount));
                                usesRecharge = true;
                                sequence = Consts.GameSequence.RECHARGEOUT;
                                break;

                            default:
                                manageSound.PlayCancel();
                                usesRecharge = false;
                                sequence = Consts.GameSequence.RECHARGEWAIT;
                                break;
                        }
                    });

                    HidePopupLoading(loading);
                    // This continue event is logged for every paid attempt, including failed
                    // purchases.
                    KPI.Continue(gamemode, KPI.ContinueSubEvent.Orichalcum, GameLevel());
                }

            }
        } else {            // リワード終了
            // Declining the continue clears usesRecharge and moves straight to RECHARGEOUT, with
            // the cancel sound.
            usesRecharge = false;
            sequence = Consts.GameSequence.RECHARGEOUT;
            manageSound.PlayCancel();
        }
        yield return new WaitForSeconds(0f);
    }

    //  リワード再生開始
    private IEnumerator SetRecharge() {

        // While a video continue is in progress this only waits a short time; the restart path
        // runs only once showsAdContinue has been cleared.
        if (showsAdContinue) {
            yield return new WaitForSeconds(0.1f);
        } else {
            sequence = Consts.GameSequence.GAMESTOP;

            // The result-out animation and the restart are started with StartCoroutine and not
            // awaited; the 0.5 second wait is the time the animation gets before GameRestart
            // begins.
            StartCoroutine(manageAnim.result.OUT());

            if (confetti != null) {
				confetti.Remove();
			}

            yield return new WaitForSeconds(0.5f) ;
            StartCoroutine(GameRestart()) ;
            yield return new WaitForSeconds(0.1f) ;
        }
    }

    //  コンティニューできるかチェックする
    //  - ミッションモードであること
    //  - 現在のスコアが必要スコアの50%以上、100%未満であること
    private bool CheckRecharge() {
        // For example, a param of 60 against a max of 100 gives 0.6, which is valid, while 100
        // gives 1.0, which is not. A max of 0 makes the float division give infinity or NaN, and
        // both fail the range test.
        float missionparam = GetMissionParam(missionNo);
        float missionmaxvalue = GetMissionMaxValue(missionNo);
        float percent = missionparam / missionmaxvalue;
        bool valid = percent >= 0.5f && percent < 1.0f;

        if (valid) {
            // The orichalcum balance is checked only when the paid path would be taken. While an
            // ad continue is loaded and unused, having too few gems does not block the offer.
            if (!loadsAdContinue || usesRecharge) {
    			if (storage.LoadGem(Consts.RockType.ORICHALCUM) < rechargeCount) {
    				valid = false;
    			}
            }
        }
        return valid;
    }

	/// <summary>
	/// Every cutline is reset first. The record passed to cutlines[2] is -1 in normal mode and the
	/// stored depth for endlessLV otherwise.
	/// </summary>
	private void DepthInit() {
		for (int i=0; i<cutlines.Length; i++) {
			cutlines[i].Init();
		}
		int endlessbest = -1;
		if (!IsGameModeNormal()) {
			endlessbest = storageM.LoadDepth(endlessLV);
		}
		cutlines[2].SetRecord(endlessbest);
	}
	
	/// <summary>
	/// The return value is 0 when the gate may open, -1 when there are too few stars, or a positive
	/// count of missions still to reach. For example, value 5 with mission 3 returns 2. Gate 0 is
	/// never locked.
	/// </summary>
	private int GetGateLockReason(int value) {

		if (value == 0) {
			return 0;
		}

		// This is integer division, so a partly filled set of STAGE_COUNT stages does not count
		// toward mission.
		int mission = storage.LoadMissionSize() / Define.STAGE_COUNT;
		Debug.Log("value = "+value+" / mission = "+ mission);
		if (value > mission) {
			return value - mission;
		}
		
		// The star requirement of gate value is checked against the stars of mission value-1, the
		// mission just before it.
		int star = GetStarCount(value-1);
		int need = gates[value].value;
		Debug.Log("star = "+star+" / need = "+need);
		if (need > star) {
			return -1;
		}
	
		return 0;
	}

	private int GetStarCount(int mission) {
		// The mission index is scaled by Define.STAGE_COUNT, the same factor that turns
		// LoadMissionSize into a mission count.
		return storageM.GetStarCount(mission * Define.STAGE_COUNT);
	}
	
	private IEnumerator UnlockGate(int gate) {
		manageSound.PlayEquipOFF();
		
		// The cell's unlock animation finishes before the unlock is saved and the gate numbers are
		// refreshed.
		yield return StartCoroutine(stagecellLists[gate].UnlockGate());
		
		// When Define.DEBUG_NOTSAVE_UNLOCK is set the unlock is only shown, not stored, so the
		// gate is locked again on the next load.
		if (!Define.DEBUG_NOTSAVE_UNLOCK) {
			storage.SaveUnlockGate(gate);
		}

		UpdateGateNum();

		ShowCloseDialog(Utility.LocalizeText("NEXT-MISSION"), 1);
	}
	
	private void UpdateGateNum() {
		if (stagecellLists == null) {
			return;
		}

		int mission = storage.LoadMissionSize() / Define.STAGE_COUNT;
		Debug.Log("mission = "+ mission);

		// The loop starts at 1 because gate 0 has no star requirement. A gate is marked hidden
		// once the mission count has reached its index.
		for (int i=1; i<stagecellLists.Length; i++) {
			
			int star = GetStarCount(i-1);
			int need = gates[i].value;
			bool hide = (i <= mission);
			
		    stagecellLists[i].SetGateNum(star, need, hide);
		}
	}
	
	/// <summary>
	/// The type argument takes the values returned by GetGateLockReason: -1 for too few stars, above 0
	/// for missions not reached yet.
	/// </summary>
	private void ShowGateDialog(int id, int type) {
		// Gate 0 and negative ids show no dialog, which matches GetGateLockReason returning 0 for
		// gate 0.
		if (id <= 0) {
			return;
		}

		string text = string.Empty;
		
		int star = GetStarCount(id-1);
		int need = gates[id].value;
		int shortage = need-star;
		
		int sstar = 0;
		int sneed = 0;
		// For gates above 1, the stars and requirement of the previous gate are also read; the
		// type 1 case below uses them.
		if (id > 1) {
			sstar = GetStarCount(id-2);
			sneed = gates[id-1].value;
		}
		
		switch (type) {
			case -1:
			{
				string message = Utility.LocalizeText("GATE-SHORTAGE-1") + "\n\n\n" + Utility.LocalizeText("GATE-SHORTAGE-2");
				// The localized text receives the arguments in this order: {0} gate id, {1} stars
				// missing, {2} stars owned and {3} stars needed.
				text = string.Format(message, id, shortage, star, need);
				break;
			}
			case 0:
			case 1:
			default:
				// For example, a type of 1 on gate 3, where gate 2 also lacks stars, shows
				// GATE-YET. With gate 2 satisfied it shows GATE-NOTCLEAR for gate 3 instead, and
				// so does a type of 0.
				if (type > 1 || (type==1 && sneed > sstar)) {
					text = Utility.LocalizeText("GATE-YET");
				} else {
					text = string.Format(Utility.LocalizeText("GATE-NOTCLEAR"), id);
				}
			break;
		}
		
		ShowCloseDialog(text, 0);
	}
	
	private void ShowCloseDialog(string text, string title, int soundtype) {
		messageDialog.SetType(MessageDialog.MessageDialogType.CLOSE_BUTTON, MessageDialog.MessageDialogColor.NORMAL);
		
		messageDialog.SetText(text, title);
		
		// Only the types 0 and 1 play a sound and set OnCloseClicked. Any other type plays no
		// sound and leaves OnCloseClicked as the last dialog set it.
		switch(soundtype) {
			case 0:
				manageSound.PlayPaperIN();
				messageDialog.OnCloseClicked = ClosePaperOUT;
				break;
			case 1:
				manageSound.PlayTough();
				messageDialog.OnCloseClicked = ClosePaperOUT;
				break;
		}

		messageDialog.Show(true);
	}
	
	private void ShowCloseDialog(string text, int soundtype) {
		ShowCloseDialog(text, string.Empty, soundtype);
	}
	
	private void ClosePaperOUT() {
		manageSound.PlayPaperOUT();
	}

	/// <summary>
	/// The coroutine is returned so that a caller can pass it to HidePopupLoading and cancel a
	/// delayed show before the popup appears.
	/// </summary>
	private Coroutine ShowPopupLoading(float delay = 0f) {
		return StartCoroutine(CoShowPopupLoading(delay));
    }

    private IEnumerator CoShowPopupLoading(float delay = 0f) {
		yield return new WaitForSeconds(delay);

        // showLoading keeps overlapping calls from opening the popup twice.
        if (showLoading == false) {
            showLoading = true;
            StartCoroutine(ShowPopup(Consts.PopupCategory.LOADING, true));
        }
	}

	private Coroutine HidePopupLoading(Coroutine show_coroutine = null) {
		return StartCoroutine(CoHidePopupLoading(show_coroutine));
    }

    /// <summary>
    /// The one-frame wait comes first. The pending show coroutine is then stopped, and the popup is
    /// closed only if showLoading says it was actually opened.
    /// </summary>
    private IEnumerator CoHidePopupLoading(Coroutine show_coroutine = null) {
		yield return null;

        if (show_coroutine != null) {
    		StopCoroutine(show_coroutine);
        }
        
        if (showLoading == true) {
            showLoading = false;
            StartCoroutine(ShowPopup(Consts.PopupCategory.LOADING, false));
        }
	}

	/// <summary>
	/// The sum is the gems gained in this play, counted for each type against the prev snapshot.
	/// </summary>
	private int GetTotalGem() {
		int num = 0;
		num += countRUBY - prevRUBY;
		num += countEMERALD - prevEMERALD;
		num += countSAPPHIRE - prevSAPPHIRE;
		num += countORICHALCUM - prevORICHALCUM;
		return num;
	}
	
	private int CalcEndlessBonus() {
		if (IsGameModeNormal()) {
			return 0;
		}
		
		float total = GetTotalGem();
		// The result is rounded up. For example, 7 gems with an offset of 0.5 give 3.5, which
		// becomes 4. Normal mode always gets 0.
		return Mathf.CeilToInt(total * Define.ENDLESSBONUS_OFFSET[endlessLV]);
	}

	private void EndlessBonusOpen() {
		manageSound.PlayPaperIN();
	}

	private void EndlessBonusClose() {
		manageSound.PlaySpecial();
		
		// Ruby, emerald and sapphire each receive the same endlessbonus amount, and orichalcum
		// receives none. MasterSave runs after every SaveGem and before ResetTemp.
		DrawUpMessageGem(endlessbonus, Consts.RockType.RUBY);
		DrawUpMessageGem(endlessbonus, Consts.RockType.EMERALD);
		DrawUpMessageGem(endlessbonus, Consts.RockType.SAPPHIRE);
		
		storage.SaveGem(Consts.RockType.RUBY , endlessbonus);
		storage.SaveGem(Consts.RockType.EMERALD , endlessbonus);
		storage.SaveGem(Consts.RockType.SAPPHIRE , endlessbonus);
		
		storage.MasterSave();

		storage.ResetTemp();
	}

	private void VersionUpBonusOpen() {
		manageSound.PlayPaperIN();
	}

	private void VersionUpBonusClose() {
		manageSound.PlaySpecial();
		
		DrawUpMessageGem(Define.VERSION_UPGRADE_BONUS_N, Consts.RockType.RUBY);
		DrawUpMessageGem(Define.VERSION_UPGRADE_BONUS_N, Consts.RockType.EMERALD);
		DrawUpMessageGem(Define.VERSION_UPGRADE_BONUS_N, Consts.RockType.SAPPHIRE);
		// Orichalcum uses its own bonus constant, and it is also passed to SaveLocalOrichalcum,
		// unlike the other gems.
		DrawUpMessageGem(Define.VERSION_UPGRADE_BONUS_P, Consts.RockType.ORICHALCUM);

		storage.SaveGem(Consts.RockType.RUBY , Define.VERSION_UPGRADE_BONUS_N);
		storage.SaveGem(Consts.RockType.EMERALD , Define.VERSION_UPGRADE_BONUS_N);
		storage.SaveGem(Consts.RockType.SAPPHIRE , Define.VERSION_UPGRADE_BONUS_N);
		storage.SaveGem(Consts.RockType.ORICHALCUM , Define.VERSION_UPGRADE_BONUS_P);
		storage.SaveLocalOrichalcum(Define.VERSION_UPGRADE_BONUS_P);

		storage.MasterSave();
		
		storage.ResetTemp();
	}

	private void NewRecordDialogOpen() {
		manageSound.PlayPaperIN();
	}

	private void NewRecordDialogClose() {
		manageSound.PlayOK();
	}
	
	public IEnumerator ShareProcess(int mode, bool capture=true) {
		// A GAMESTOP sequence keeps the share from running twice, because this coroutine sets
		// GAMESTOP itself for its whole run.
		if (sequence == Consts.GameSequence.GAMESTOP) {
			yield break;
		}
		
		sequence = Consts.GameSequence.GAMESTOP;
		
		// Modes 0 to 2 capture the screen first unless capture is false. Mode 3 shares through
		// everyplayRecorder and never captures.
		if (mode != 3) {
			if (capture) {
				yield return ExecCapture();
			}
		}

		Coroutine loading = ShowPopupLoading();

		yield return new WaitForSeconds(2f);
		switch (mode) {
		case 0:
			yield return StartCoroutine(Utility.Share(GetFinalScore(), GetTotalScore()));
			break;
		case 1:
			yield return StartCoroutine(Utility.Share(GetFinalScore(), GetTotalScore(), SocialConnector.ServiceType.Twitter));
			KPI.ShareResult(gamemode, "Twitter", GameLevel(), GetFinalScore());
			KPI.Share(KPI.SharePoint.Result, "Twitter", null);
			break;
		case 2:
			yield return StartCoroutine(Utility.Share(GetFinalScore(), GetTotalScore(), SocialConnector.ServiceType.Facebook));
			KPI.ShareResult(gamemode, "Facebook", GameLevel(), GetFinalScore());
			KPI.Share(KPI.SharePoint.Result, "Facebook", null);
			break;
		case 3:
			int stage = (IsGameModeNormal()) ? missionNo : endlessLV;
			everyplayRecorder.Share(stage, GetFinalScore());
			KPI.ShareResult(gamemode, "EveryPlay", GameLevel(), GetFinalScore());
			KPI.Share(KPI.SharePoint.Result, "EveryPlay", null);
			break;
		}
		
		yield return new WaitForSeconds(2f);
		
	    // The share reward is granted at most once for each isShared flag and at most three times
	    // in all, going by the stored share count. It runs for any mode value, including values
	    // outside 0 to 3, which share nothing.
	    if (!isShared && storage.LoadCheckShare() < 3) {
	    	storage.SaveCheckShare( storage.LoadCheckShare() + 1 );
	    	CheckCharacterUnlock(false);
            isShared = true;
	    }

		HidePopupLoading(loading);

		yield return new WaitForSeconds(0.5f);
		
		// GAMERESULTWAIT is restored only after the popup is hidden and a further 0.5 seconds have
		// passed.
		sequence = Consts.GameSequence.GAMERESULTWAIT;
	}
	
	private Coroutine ExecCapture() {
		return StartCoroutine(CoExecCapture());
	}

	private IEnumerator CoExecCapture() {
		Camera ui_camera = UICamera.currentCamera;
		ScreenCapture scrrenCapture = ui_camera.GetComponent<ScreenCapture>();

		// The capture area is given by two scene objects found by name. If either is missing,
		// GameObject.Find returns null and the transform access throws.
		Vector3 captureLeftTop = GameObject.Find("CaptureLeftTop").transform.position;
		Vector3 captureRightBottom = GameObject.Find("CaptureRightBottom").transform.position;

		yield return scrrenCapture.Capture(ui_camera, captureLeftTop, captureRightBottom);
	}

    /// <summary>
    /// リーダーボード表示処理.
    /// </summary>
    private IEnumerator ShowLeaderBoard() {
        
        // KPI
        KPI.LeaderBoard(storageM.LoadHiScoreE(0));

        // When the player is not signed in, the leaderboard opens from the sign-in callback. The
        // earlier sequence comes back after 1 second either way.
        if (GameCenter.IsSignIn()) {
            GameCenter.ShowLeaderBoard();
        } else {
            GameCenter.GameSignIn(genURL, () => {
                GameCenter.ShowLeaderBoard();
            });
        }
        yield return new WaitForSeconds(1f);

        sequence = oldsequence;
    }
    
    private void ShowBanner(bool flg) {
        Debug.Log("ShowBanner(" + flg + ") START");
        if (Define.USE_NENDAD) {
        } else if (Define.USE_ADMOB) {
            // Only the AdMob setting shows or hides a banner here.
            if (flg) {
                mobileAdsManager.ShowBannerView();
            } else {
                mobileAdsManager.HideBannerView();
            }
        } else if (Define.USE_ADFURIKUN) {
        }
        Debug.Log("ShowBanner(" + flg + ") END");
    }

    private void ShowInterstitial(bool flg) {

        if (!Utility.IsNetworkConnected()) {
            Debug.Log("ShowInterstitial(" + flg + ") !Utility.IsNetworkConnected()");
            return;
        }

        Debug.Log("ShowInterstitial(" + flg + ") START");

        var settingCount = storage.LoadAdRatioInterstitialCount();
        var settingTime = storage.LoadAdRatioInterstitialTime();
        var currentTime = (int)Time.realtimeSinceStartup;
        bool canShow = false;
        Debug.Log("settingCount=" + settingCount + ", settingTime=" + settingTime);

        // For the count-only rule, take settingCount 3 with a counter starting at 0. The check
        // runs before the increment and needs a counter above 0, so the ad shows when the counter
        // reads 3, 6 and so on, which is the 4th, 7th call and after.
        if (settingCount <= 0 && settingTime <= 0) {
            // 条件が未設定なので表示できない
        } else if (settingCount > 0 && settingTime <= 0) {
            // スタックのカウントしか設定されていないので、現在値判定
            if (adInterstitialShowCount % settingCount == 0 && adInterstitialShowCount > 0) {
                canShow = true;
            }
            adInterstitialShowCount++;
        } else if (settingCount <= 0 && settingTime > 0) {
            // スタックの秒数しか設定されていないので、現在値判定
            if (adInterstitialLastShowTime == 0) {
                // 初回起動からの現在値だけ記録する
                adInterstitialLastShowTime = currentTime;
            } else if (currentTime > adInterstitialLastShowTime + settingTime) {
                // 現在値が設定の秒数を超えているのは、表示対象
                canShow = true;
                adInterstitialLastShowTime = currentTime;
            }
        } else {
            // When both rules are set, calls within settingTime of the recorded time neither show
            // nor count. Only calls past that window advance the counter and test it.
            if (adInterstitialLastShowTime == 0) {
                // 初回起動からの現在値だけ記録する
                adInterstitialLastShowTime = currentTime;
                adInterstitialShowCount++;
            } else if (currentTime > adInterstitialLastShowTime + settingTime) {
                // スタックのカウントも秒数も設定されているので、現在値判定
                if (adInterstitialShowCount % settingCount == 0 && adInterstitialShowCount > 0) {
                    canShow = true;
                }
                adInterstitialLastShowTime = currentTime;
                adInterstitialShowCount++;
            }
        }

        Debug.Log("adInterstitialShowCount=" + adInterstitialShowCount
            + ", adInterstitialLastShowTime=" + adInterstitialLastShowTime
            + ", currentTime=" + currentTime);
        Debug.Log("canShow=" + canShow);

        if (!canShow) {
            Debug.Log("ShowInterstitial(" + flg + ") CAN NOT");
            // When the ad may not show, a load is still requested so that an ad is ready for the
            // next allowed call.
            if (!this.mobileAdsManager.IsInterstitialLoaded()) {
                this.mobileAdsManager.RequestLoadInterstitial();
            }
            return;
        }

        if (Define.USE_NENDIS) {
            if (flg) {
            }
        } else
        if (Define.USE_ADMOB) {
            if (flg) {
                if (mobileAdsManager != null) {

                    // The handlers are added only once. Without this flag each allowed call would
                    // add another pair of handlers.
                    if (!adInterstitialIsInitialized) {

                        // Opening the interstitial closes the loading popup that was shown before
                        // it.
                        mobileAdsManager.InterstitialOpened += delegate(object sender, EventArgs args) {
                            if (adInterstitialLoading != null) {
                                HidePopupLoading(adInterstitialLoading);
                                adInterstitialLoading = null;
                            }
                        };

                        // Closing one interstitial starts loading the next.
                        mobileAdsManager.InterstitialClosed += delegate(object sender, EventArgs args) {
                            mobileAdsManager.RequestLoadInterstitial();
                        };

                        adInterstitialIsInitialized = true;
                    }

                    // A counted opportunity is used up even when no ad is loaded; in that case
                    // only a load is requested.
                    if (mobileAdsManager.IsInterstitialLoaded()) {
                        if (adInterstitialLoading == null) {
                            adInterstitialLoading = ShowPopupLoading();
                        }
                        StartCoroutine(CoShowInterstitial(null));
                    } else {
                        mobileAdsManager.RequestLoadInterstitial();
                    }
                }
            }
        } else
        if (Define.USE_ADFURIKUN) {
        }        
        Debug.Log("ShowInterstitial(" + flg + ") END");
    }

    private IEnumerator CoShowInterstitial(InterstitialClosedCallback closedCallback) {
        yield return new WaitForSeconds(0.5f);

        ShowInterstitialImpl(closedCallback);
    }

    private void ShowInterstitialImpl(InterstitialClosedCallback closedCallback) {

        float time = Time.realtimeSinceStartup;
        mobileAdsManager.ShowInterstitialView(delegate(bool shown) {
            if (shown) {
                if (closedCallback != null) {
                    closedCallback();
                }

                // The time is measured in milliseconds from the show request to a shown callback.
                // For example, 1.25 seconds gives 1250.
                int t = (int)((Time.realtimeSinceStartup - time) * 1000);
                KPI.Interstitial(t);
            }
        });
        Debug.Log("************ INTERSTITIAL *************");
    }

    private bool IsLoadedInterstitail() {
        // This is false unless AdMob is in use and the manager exists.
        return Define.USE_ADMOB && (mobileAdsManager != null && mobileAdsManager.IsInterstitialLoaded());
    }

    private void LoadInterstitial() {
        if (Define.USE_NENDIS) {
        }
    }
    
    private void UpdateTapjoyAnnounce() {
		// The announce is tried only once. showTJAnnounce is also set when Tapjoy is not
		// connected, so there is no retry later.
		if (showTJAnnounce) {
			return;
    	}
		if (!useTJAnnounce) {
			return;
		}
		if (!manageTapjoy.IsConnected()) {
			showTJAnnounce = true;
			return;
		}
	    if (Define.USE_TAPJOY_ANNOUNCE) {
			manageTapjoy.ShowAnnounces();
		}
		showTJAnnounce = true;
    }
    
    private void UpdateTapjoyAdSense() {
		// This polls each time it is called. Once SHOWTAPJOY content has closed, GAMESTOP keeps
		// the reset from starting twice.
		if (sequence != Consts.GameSequence.SHOWTAPJOY) {
			return;
		}
		if (manageTapjoy.IsShowing()) {
			return;
		}

		sequence = Consts.GameSequence.GAMESTOP;

		StartCoroutine(ResetTapjoy());
    }

    private IEnumerator ResetTapjoy() {
		Debug.Log("TapjoyManager: ResetTapjoy");
	    // The popup close is awaited before the sequence moves to SHOPWAIT and the music and
	    // banner resume.
	    if (showLoading) {
		    yield return StartCoroutine(ShowPopup(Consts.PopupCategory.LOADING, false));
		    showLoading = false;
	    }
		
		sequence = Consts.GameSequence.SHOPWAIT;
		
		manageSound.ResumeBGM();

        ShowBanner(true);
    }

    private void UpdateTapjoyRechargeMovie() {
        // While the Tapjoy video continue is running, clearing showsAdContinue once Tapjoy stops
        // showing turns any later MovieRewardSuccess or MovieRewardError call into a no-op.
        if (sequence == Consts.GameSequence.RECHARGEWORK && showsAdRewardType == MobileAdsManager.MovieRewardType.Tapjoy) {
            if (!manageTapjoy.IsShowing()) {
                Debug.Log("******* MovieReward, showsAdContinue to false.");
                showsAdContinue = false;
            }
        }
    }

    //  リワード動画のリロード対策.
    private IEnumerator CoRewardReloadWaitTimer() {
        yield return new WaitForSeconds(30);
        // Any path that clears reloadingAdContinue within 30 seconds makes this timer do nothing;
        // otherwise it closes the popup and reports the error.
        if (reloadingAdContinue) {
            HidePopupLoading();
            MovieRewardError();
            reloadingAdContinueRoutine = null;
        }
    }

    private void MovieRewardSuccess() {
        // showsAdContinue makes each outcome apply once; only the first success or error after an
        // ad starts changes the sequence.
        if (showsAdContinue) {
            showsAdContinue = false;
            reloadingAdContinue = false;
            usesRecharge = true;
            sequence = Consts.GameSequence.RECHARGEOUT;
        }
    }

    private void MovieRewardError() {
        // The error leaves usesRecharge unchanged and returns to RECHARGEWAIT, where the continue
        // offer can be answered again.
        if (showsAdContinue) {
            showsAdContinue = false;
            reloadingAdContinue = false;
            ShowCloseDialog(Utility.LocalizeText("DIALOG-NETERR"), 0);
            sequence = Consts.GameSequence.RECHARGEWAIT;
        }
    }

    //  アドフリくん
    private void InitAdfurikunUtility() {
        // The utility component is found by object name only once; if the object is missing the
        // field stays null and the set-up below is skipped.
        if (adfurikunMovieRewardUtility == null) {
            AddLog("InitAdfurikunUtility");
            GameObject obj = GameObject.Find("AdfurikunMovieRewardUtility");
            if (obj != null) {
                AddLog("obj = " + obj);
                adfurikunMovieRewardUtility = obj.GetComponent<AdfurikunMovieRewardUtility>();
                AddLog("adfurikunMovieRewardUtility = " + adfurikunMovieRewardUtility);
            }
        }
        
        if (adfurikunMovieRewardUtility != null) {
            //  あとは呼ばれるのを待つだけ
            adfurikunMovieRewardUtility.setMovieRewardSrcObject(gameObject);
            AddLog("adfurikunMovieRewardUtility initialized");
        }
    }

	private bool CheckCharacterUnlock(bool isResult) {
		// Unlocks still waiting to be shown return true without a new check. The lists are rebuilt
		// only once the queue is empty, which requires unlockcharacters to be non-null already.
		if (unlockcharacters.Count > 0) {
			return true;
		}

		unlockcharacters = new List<int>();
		nextunlockcharacters = new List<int[]>();

		bool isNormalMode = IsGameModeNormal();
		long stagescore = GetFinalScore();
		int depth = GetDepthINT();
		int goldnum = countRUBY + countEMERALD + countSAPPHIRE + countORICHALCUM;
		int brknum = breakCounter;
		int burnum = burstCount;
		int skinid = currentEquipment.id;

		for (int i = 0 ; i < characters.Length ; i++) {

			// A character is checked only while it is still locked and its version is no higher
			// than the stored unlock version.
			if (storage.LoadUnlockCharaList(i) == 0 && characters[i].version <= storage.LoadUnlockCharacter()) {	// 未解除なら

				long current = characters[i].IsCharacterUnlocked(storage, isNormalMode, stagescore, depth, goldnum, brknum, burnum, skinid);

				// The value -999 means the condition is met. Any other value is progress, and in
				// result mode it becomes a hint at 50 percent or more. For example, 60 out of 100
				// gives 60 percent. Because of the long division, characters[i].value must not be
				// 0 here.
				if (current == -999L) {
					storage.SaveUnlockCharaList(i, Define.AUTOMATA_UNLOCK_NEW);
					unlockcharacters.Add(i);
					Debug.Log("CheckCharacterUnlock() UNLOCK:" + i);
				} else if (isResult) {
					long value = characters[i].value;
					long per = current * 100 / value;
					if (per >= 50) {
						int[] hint = new int[] {i, (int)current, (int)value};
						nextunlockcharacters.Add(hint);
					}
				}
			}
		}
		
		if (GameCenter.IsSignIn()) {
			StartCoroutine( GameCenter.UnlockCheck(characters, storage, this) );
		}

		return unlockcharacters.Count > 0;
	}
	
	private void UpdateUnlockCharacter() {
		if (messageDialog.IsVisible()) {
			return;
		}
		if (endlessbonusDialog.IsShow()) {
			return;
		}
		if (versionupbonusDialog.IsShow()) {
			return;
		}
		if (newrecordDialog.IsShow()) {
			return;
		}
		if (characterDialog.IsShow()) {
			return;
		}
		
		if (unlockcharacters.Count <= 0 && nextunlockcharacters.Count <= 0) {
			return;
		}
		
		int id = -1;
		int prev = -1, max = -1;
		bool isUnlock = false;

		// Queued unlocks come before hints, and only one dialog is shown per call.
		if (unlockcharacters.Count > 0) {
			isUnlock = true;
			id = unlockcharacters[0];
			unlockcharacters.RemoveAt(0);

			KPI.UnlockCharacter(characters[id].titleEn);
		} else if (nextunlockcharacters.Count > 0) {
			isUnlock = false;
			
			// A hint shows only when the draw is 0. Each miss raises randoffset, up to
			// Define.NEXT_CHARACTER, which lowers the argument for the next draw; a hit sets
			// randoffset back to 1.
			int rand = Utility.Random0ToN(Define.NEXT_CHARACTER-randoffset);
			Debug.Log("rand = "+rand+" / randoffset = "+randoffset);
			if (rand == 0) {
				rand = Utility.Random0ToN(nextunlockcharacters.Count-1);
				int[] hint = nextunlockcharacters[rand];
				id = hint[0];
				prev = hint[1];
				max = hint[2];
				
				randoffset = 1;
				
			} else {
				randoffset++;
				if (randoffset > Define.NEXT_CHARACTER) {
					randoffset = Define.NEXT_CHARACTER;
				}
			}
			
			// The hints are cleared whether or not one was shown, so each set of hints gets a
			// single draw.
			nextunlockcharacters.Clear();
		}
		
		if (!isUnlock && id==-1) {
			return;
		}
		
		ShowCharacterUnlockDialog(id, prev, max, isUnlock);
	}

	private void UpdateScreen() {
		int tutShop = storageI.LoadTutorialShop();

		bool[] show = new bool[focusFrames.Length];
		// Only frame 0 can be shown, and only in TITLE while the shop tutorial value is 2; all
		// other frames stay hidden.
		if (tutShop == 2) {
			if (sequence == Consts.GameSequence.TITLE) {
				show[0] = true;
			}
		} else {
			show[0] = false;
		}

		for (int i=0; i<show.Length; i++) {
			if (focusFrames[i].activeSelf != show[i]) {
				focusFrames[i].SetActive(show[i]);
				// The tweens of a hidden frame are reset so that they play from the start the next
				// time the frame appears.
				if (!show[i]) {
					focusFrames[i].GetComponent<TweenAlpha>().ResetToBeginning();
					focusFrames[i].GetComponent<TweenScale>().ResetToBeginning();
				}
			}
		}
	}
	
	//  ログをアドフリくんに転送
	private void AddLog(string str) {
        Debug.Log(str);
        if (Define.USE_ADFURIKUN_MOVIE_REWARD) {
        }
    }
}
