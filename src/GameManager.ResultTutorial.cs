/*
 * Runs the result screen, the return from it, and the step-by-step tutorials of the GameManager
 * partial class. GameResult adds the finished run to lifetime totals in storage, picks result
 * buttons, music and rank, fills the score board, plays the transition and dialogs, then sets the
 * sequence to GAMERESULTWAIT. GameEnd leaves that screen: it saves gems, calls GameInit and
 * branches to the shop, a retry, the title, or the next stage with a gate check. Each tutorial
 * coroutine moves its own TutorialSequence field on by one step per call; UpdateUnlockTutorial
 * starts them, and they share showTitleTutorial, the tap icons and the tutorial view.
 */
using UnityEngine;
using System.Collections;

using Consts;

public partial class GameManager : MonoBehaviour, IButtonConfig, IEventConfig
{
    // ---------------------------------------------------------------------
    // リザルト画面の処理
    // ---------------------------------------------------------------------

    private IEnumerator GameResult()
    {
        CheckInformation(2);
        // The announce is marked as not showing before it is hidden, so a later FadeAnnounce is
        // not skipped because of a stale flag.
        announce.showing = false;
        StartCoroutine(announce.Hide());

        const ButtonCategory category = ButtonCategory.RESULT;

        bool checkMission = CheckMission();
        bool unlockShop = IsUnlock(UnlockType.SHOP);
        bool isNormal = IsGameModeNormal();
        bool canRecharge = true;
        bool isUnlock = CheckShowShop(0) || CheckShowEndless(0);
        // A first game over counts only when the mission was failed; a cleared mission never uses
        // the first-game-over buttons or badge.
        bool isFirstGameOver = storage.IsFirstGameOver() && !checkMission;
        bool isTrialContinue = storage.IsTrialContinue();
        bool isFirstResult = false;
        // True only in normal mode, on a cleared mission whose next index reaches missionMax; for
        // example, missionNo 29 with missionMax 30 gives 30 >= 30, the final work.
        bool isLastWork = (isNormal && missionNo + 1 >= missionMax) ? checkMission : false;

        // Worked out before the board is built; it is shown in a dialog further down only when it
        // is above zero.
        endlessbonus = CalcEndlessBonus();

        long score = GetFinalScore();
        int depth = GetDepthINT();
        int totalgem = GetTotalGem();

        prevRUBY = countRUBY;
        prevEMERALD = countEMERALD;
        prevSAPPHIRE = countSAPPHIRE;
        prevORICHALCUM = countORICHALCUM;

        // Lifetime depth adds only the depth gained since the last result of this run, because
        // continueCurrentTotalDepth holds the depth already counted. Example: stored 1000, first
        // result at depth 120 gives 1120 and remembers 120; after a continue, a result at depth
        // 200 adds 80 for 1200. The sum is capped at 999999999.
        int currentTotalDepth = storage.LoadTotalDepthMeter();
        currentTotalDepth += depth - continueCurrentTotalDepth;
        continueCurrentTotalDepth = depth;
        if (currentTotalDepth > 999999999) {
            currentTotalDepth = 999999999;
        }
        storage.SaveTotalDepthMeter(currentTotalDepth);

        // Broken-cell total follows the same delta rule as depth, using breakCounter and
        // continueCurrentTotalQuavolix, with the same cap.
        int currentTotalQuavolix = storage.LoadTotalCell();
        currentTotalQuavolix += breakCounter - continueCurrentTotalQuavolix;
        continueCurrentTotalQuavolix = breakCounter;
        if (currentTotalQuavolix > 999999999) {
            currentTotalQuavolix = 999999999;
        }
        storage.SaveTotalCell(currentTotalQuavolix);

        // The gem total adds the whole totalgem on every result, with no continue delta and no
        // cap.
        int currentTotalGem = storage.LoadTotalGemNum();
        currentTotalGem += totalgem;
        storage.SaveTotalGemNum(currentTotalGem);

        // Burst count and score below use the continue delta like depth, but with no upper cap.
        int currentTotalBurst = storage.LoadTotalBurst();
        currentTotalBurst = currentTotalBurst + burstCount - continueCurrentTotalBurst;
        continueCurrentTotalBurst = burstCount;
        storage.SaveTotalBurst(currentTotalBurst);

        long currentTotalScore = storage.LoadTotalScore();
        currentTotalScore = currentTotalScore + score - continueCurrentTotalScore;
        continueCurrentTotalScore = score;
        storage.SaveTotalScore(currentTotalScore);

        // Play counts rise only while rechargeCount is still 0. The block below adds
        // Define.CONTINUE_BASE to it on ordinary results, so later results of the same run are not
        // counted again.
        if (rechargeCount == 0) {
            if (IsGameModeNormal()) {
                int currentWorkPlay = storage.LoadTotalWorkPlay();
                currentWorkPlay++;
                storage.SaveTotalWorkPlay(currentWorkPlay);
            }
            if (IsGameModeEndless()) {
                int currentEndlessPlay = storage.LoadTotalEndlessPlay();
                currentEndlessPlay++;
                storage.SaveTotalEndlessPlay(currentEndlessPlay);
            }
        }

        if (canRecharge) {
            // A negative movie count, such as the -1 set below on a first game over, is brought
            // back to 0. Once rechargeCheck shows an earlier result, it is raised to at least 2.
            if (rechargeMovieCount <= -1) {
                rechargeMovieCount = 0;
            }
            if (rechargeCheck > 0 && rechargeMovieCount < 2) {
                rechargeMovieCount = 2;
            }
            // On a first game over or a trial continue, the recharge counters are reset rather
            // than increased. Otherwise each result adds one to rechargeCheck and
            // Define.CONTINUE_BASE to rechargeCount.
            if (isFirstGameOver || isTrialContinue) {
                rechargeMovieCount = -1;
                rechargeCount = 0;
            }
            else {
                rechargeCheck++;
                rechargeCount += Define.CONTINUE_BASE;
            }
        }

        ButtonObject(category, 0).type = !isFirstGameOver ? ButtonType.GAME_TITLE : ButtonType.GAME_TITLE2;
        // Slot 1 shows GAME_NEXT2 only when nothing was unlocked and this is not a first game
        // over; any other case shows the unlock variant.
        ButtonObject(category, 1).type = !isUnlock && !isFirstGameOver ? ButtonType.GAME_NEXT2 : ButtonType.GAME_NEXT_UNLOCK;
        // Slot 2 on the final work is always GAME_TAKARA. On a cleared mission it is TAKARA if
        // something unlocked, else CONTINUE. On a failure it is RETRY while canRecharge holds,
        // else TAKARA.
        ButtonObject(category, 2).type = !isLastWork ? (checkMission ? (isUnlock ? ButtonType.GAME_TAKARA : ButtonType.GAME_CONTINUE) : (!canRecharge ? ButtonType.GAME_TAKARA : ButtonType.GAME_RETRY)) : ButtonType.GAME_TAKARA;
        ButtonObject(category, 2).badge = isFirstGameOver;
        if (isFirstGameOver) {
            ButtonObject(category, 2).badgePosition = new Vector3(-24.0f, 9.0f, 0.0f);
        }

        // At most one of the three result buttons is enlarged. In normal mode slot 0 wins on an
        // unlock or the final work, then slot 2 if cleared or rechargeable, else slot 1. In
        // endless mode only slot 2 can grow, and only on a first game over.
        bool[] scales = new bool[3];
        for (int i = 0; i < scales.Length; i++) {
            scales[i] = false;
        }
        if (isNormal) {
            if (isUnlock || isLastWork) {
                scales[0] = true;
            }
            else if (checkMission || canRecharge) {
                scales[2] = true;
            }
            else {
                scales[1] = true;
            }
        }
        else if (isFirstGameOver) {
            if (canRecharge) {
                scales[2] = true;
            }
        }
        for (int i = 0; i < scales.Length; i++) {
            ButtonObject(category, i).SetScale(scales[i]);
        }

        // Normal failure plays the result jingle, and a normal clear plays the clear jingle unless
        // bonus time was used, in which case nothing starts here. Endless mode always plays the
        // mission track.
        if (isNormal) {
            if (!checkMission) {
                manageSound.PlayResult();
            }
            else if (!usesBonusTime) {
                manageSound.PlayClear();
            }
        }
        else {
            manageSound.PlayMission();
        }

        isShared = false;
        bool isNewRecord = false;
        long highScoreAll = 0;
        // Endless records are kept per endlessLV. A new record needs a score strictly above the
        // stored high score. oldHighScore is taken only while it still holds -99, so the first
        // record beaten in a run is kept across continues. highScoreAll then holds the value sent
        // to the leaderboard.
        if (!isNormal) {
            highScoreAll = storageM.LoadHiScoreE(endlessLV);
            if (highScoreAll < score) {
                isNewRecord = true;
                if (oldHighScore == -99) {
                    oldHighScore = highScoreAll;
                }
                highScoreAll = score;
            }
            // The per-level score and depth each keep the larger of stored and current, and the
            // pair is written unless Define.DEBUG_SCORE_MAX is set.
            long highScore = storageM.LoadScoreE(endlessLV);
            if (highScore < score) {
                highScore = score;
            }
            int highDepth = storageM.LoadDepth(endlessLV);
            if (highDepth < depth) {
                highDepth = depth;
            }
            if (!Define.DEBUG_SCORE_MAX)
            {
                storageM.SaveScoreE(endlessLV, highScore, highDepth);
            }
        }


        float amount = gaugeScoreRate.amount;

        int clearNo = 0;
        int resultNo = 0;
        // The rank comes from the score gauge. A normal failure gives 0. A clear gives resultNo 1
        // at amount >= 1.0, 2 at >= 0.5, else 3; for example, 0.75 gives clearNo 1 and resultNo 2.
        // Endless gives 4 on a new record, else 5.
        if (isNormal) {
            if (!checkMission) {
                clearNo = 0; resultNo = 0;
            }
            else if (amount >= 1.0f) {
                clearNo = 1; resultNo = 1;
            }
            else if (amount >= 0.5f) {
                clearNo = 1; resultNo = 2;
            }
            else {
                clearNo = 1; resultNo = 3;
            }
        }
        else {
            if (isNewRecord) {
                clearNo = 2; resultNo = 4;
            }
            else {
                clearNo = 3; resultNo = 5;
            }
        }

        int hintId = GetHintId();
        string hint = hints[hintId].text;
        // A random automata status is drawn from statuslist; only its name is passed to the board.
        AutomataStatus status = statuslist[Utility.Random0ToN(statuslist.Length - 1)];

        const int result = 0;
        // Board 0 is the result board. The first flag passed after resultNo is true on any cleared
        // mission or any new record, and the next flag carries the record alone.
        scoreborads[result].SetBoard(
            ScoreBoardType.RESULT,
            isNormal,
            isNormal ? missionNo + 1 : endlessLV,
            automata.atlas,
            automata.name(status),
            resultNo,
            checkMission ? true : isNewRecord,
            isNewRecord,
            Utility.LocalizeText("RESULT-TEXT"),
            hint);
        // The frame yields put SetBoard and SetScoreBoardNum on separate frames.
        yield return null;
        SetScoreBoardNum(result);
        yield return null;

        // Both storages are flushed only after every lifetime total and endless record above has
        // been written.
        storage.MasterSave();
        storageM.MasterSave();

        // Result slot 5 becomes the replay button only when replay saving is on and recording is
        // enabled, else the help button. It is visible whenever recording is available, and the
        // blink follows the replay choice.
        bool useEveryPlay = storage.LoadEverPlay() && everyplayRecorder.RecordEnable;
        ButtonObject(ButtonCategory.RESULT, 5).type = useEveryPlay ? ButtonType.GAME_RETRY : ButtonType.STAGEINFO_HELP;
        ButtonObject(ButtonCategory.RESULT, 5).SetActive(everyplayRecorder.RecordAvailable);
        buttonBlink.SetActive(useEveryPlay);

        StartCoroutine(manageAnim.message.OUT());
        ViewObject(ViewCategory.RESULT).SetActive(true);
        StartCoroutine(manageAnim.result.IN());
        StartCoroutine(manageAnim.info.OUT());
        StartCoroutine(manageAnim.info2.OUT());
        // The message and info views are switched off only after their OUT animations have had 0.5
        // s. Recording stops a further 0.1 s later.
        yield return new WaitForSeconds(0.5f);
        ViewObject(ViewCategory.MESSAGE).SetActive(false);
        ViewObject(ViewCategory.FIXED_INFO_TOP).SetActive(false);
        ViewObject(ViewCategory.FIXED_INFO_BOTTOM).SetActive(false);
        yield return new WaitForSeconds(0.1f);
        if (everyplayRecorder.RecordEnable) {
            everyplayRecorder.StopRecording();
        }

        bool showDialog = false;
        // Endless extras run in order: a capture after a new record, the bonus dialog when
        // endlessbonus > 0, then the new-record dialog.
        if (!isNormal) {
            if (isNewRecord) {
                yield return new WaitForSeconds(0.3f);
                yield return ExecCapture();
            }

            if (endlessbonus > 0) {
                endlessbonusDialog.SetNum(endlessbonus);
                endlessbonusDialog.Show(true);
                yield return new WaitForSeconds(0.3f);
            }
            if (isNewRecord) {
                int reviewCount = storage.LoadStoreReviewCountEndless();
                // The new-record dialog is skipped when this record's increment would reach the
                // review interval, because the store review dialog further down then fires
                // instead. With an interval of 5, a stored count of 3 shows the dialog (4 < 5) and
                // a count of 4 does not.
                if (reviewCount + 1 < Define.REVIEW_INTERVAL_ENDLESS) {
                    newrecordDialog.Show(true);
                    yield return new WaitForSeconds(0.3f);
                }
            }
        }

        bool checkChara = CheckCharacterUnlock(true);
        // Set only in normal mode, on a clear with no character unlock, when some entry in unlocks
        // has lv equal to the stored mission size. Any unlock, character or other, suppresses the
        // review prompt below.
        bool checkUnlock = false;//通常&達成&解禁時は○○
        if (isNormal) {
            if (checkMission && !checkChara) {
                int mission = storage.LoadMissionSize();
                foreach (Unlock unlock in unlocks) {
                    if (unlock.lv == mission) {
                        checkUnlock = true;
                        break;
                    }
                }
            }
        }
        // Review counters stop for good once the review is marked done. Work mode counts cleared
        // missions and endless counts new records; reaching the interval resets that counter to 0
        // and shows the dialog.
        if (!storage.LoadStoreReviewEnd() && !checkUnlock && !checkChara) {
            if (isNormal) {
                if (checkMission) {
                    int reviewCount = storage.LoadStoreReviewCount();
                    reviewCount++;
                    storage.SaveStoreReviewCount(reviewCount);
                    if (reviewCount >= Define.REVIEW_INTERVAL_WORK) {
                        storage.SaveStoreReviewCount(0);
                        ShowStoreReviewDialog();
                    }
                }
            }
            else {
                if (isNewRecord) {
                    int reviewCount = storage.LoadStoreReviewCountEndless();
                    reviewCount++;
                    storage.SaveStoreReviewCountEndless(reviewCount);
                    if (reviewCount >= Define.REVIEW_INTERVAL_ENDLESS) {
                        storage.SaveStoreReviewCountEndless(0);
                        ShowStoreReviewDialog();
                    }
                }
            }
        }

        Debug.Log("リザルト表示時広告");
        ShowInterstitial(true);
        sequence = GameSequence.GAMERESULTWAIT;
        // In endless mode with a signed-in game service, the first such result sets the
        // leaderboard flag and runs a character unlock check. Every such result then reports
        // highScoreAll, which is the new score on a record and otherwise the stored best.
        if (!IsGameModeNormal() && GameCenter.IsSignIn()) {
            if (!storage.IsCheckLeaderboard()) {
                storage.SaveCheckLeaderboard(1);
                CheckCharacterUnlock(false);
            }
            GameCenter.ReportScore(endlessLV, highScoreAll); //非同期にダイアログ見せる
        }

        // Confetti plays on an endless record or on the top normal rank, resultNo 1.
        if (isNewRecord || resultNo == 1) {
            CreateConfetti();
        }
    }

    /// <summary>
    /// Leaves the result or pause screen. A shop request wins over a retry, and with neither the
    /// title path runs. nextStage only asks for the next-stage popup; showStage decides whether it
    /// really appears.
    /// </summary>
    private IEnumerator GameEnd(bool isRetry, bool isShopIn, bool nextStage)
    {
        // Endless progress state 2, saved when the endless tutorial finishes, becomes 3 after the
        // next endless game ends. UpdateUnlockTutorial needs 3 or more before the mode-change
        // tutorial can start.
        if (IsGameModeEndless() && storage.LoadShowEndless() == 2) {
            storage.SaveShowEndless(3);
        }

        bool isCleared = CheckMission();
        int number = missionNo;
        int mission = storage.LoadMissionSize();
        // The next stage is offered only when asked for, on a cleared mission, when a further
        // mission exists and is within the stored mission size. Example: missionNo 4, missionMax
        // 30 and size 5 give 5 < 30 and not 5 > 5, so it is offered.
        bool showStage = nextStage && (isCleared == true) && (missionMax > missionNo + 1) && !(missionNo + 1 > mission);

        // GameInit and the save below run while the screen is faded out.
        yield return StartCoroutine(bgFade.FadeOut());

        // Gem counts reach storage only for a cleared normal mission or any endless game; a failed
        // normal mission writes none of them. Temp data is reset only after MasterSave.
        if ((IsGameModeNormal() && isCleared == true) || IsGameModeEndless()) {
            storage.SaveGem(RockType.RUBY, countRUBY);
            storage.SaveGem(RockType.EMERALD, countEMERALD);
            storage.SaveGem(RockType.SAPPHIRE, countSAPPHIRE);
            storage.SaveGem(RockType.ORICHALCUM, countORICHALCUM);
            storage.SaveLocalOrichalcum(countORICHALCUM); //途中死んだ分を引いているのでローカルから減らしておく

            storage.MasterSave();
            storage.ResetTemp();
        }

        GameInit();
        yield return new WaitForSeconds(0.05f);
        if (isShopIn) {
            StartCoroutine(MoveShop(true));
        }
        else if (isRetry) {
            // The loop runs onetimeItems.Length times but indexes through Define.ONETIME_USED, so
            // that table needs at least as many entries, each a valid index into onetimeItems.
            for (int i = 0; i < onetimeItems.Length; i++) {
                int idx = Define.ONETIME_USED[i];
                onetimeItems[idx].SetSelected(false);
            }
            // Retry sets number, read before GameInit, so the same mission is replayed.
            setMission(number);
            sequence = GameSequence.GAMESTART;
        }
        else {
            manageSound.ResumeBGM();
            manageSound.PlayTitle();

            // When the next-stage popup follows, the title ad and the TITLE sequence are skipped;
            // the stage block below sets the sequence instead.
            if (!showStage) {
                Debug.Log("リザルト⇒タイトル画面遷移時広告 or ポーズ⇒タイトル画面遷移時広告");
                ShowInterstitial(true);
                sequence = GameSequence.TITLE;
            }
        }

        // The result buttons go back to their default types before the next result screen changes
        // them.
        ButtonObject(ButtonCategory.RESULT, 0).type = ButtonType.GAME_TITLE;
        ButtonObject(ButtonCategory.RESULT, 1).type = ButtonType.GAME_RETRY;
        ButtonObject(ButtonCategory.RESULT, 2).type = ButtonType.GAME_CONTINUE;

        yield return new WaitForSeconds(0.05f);
        yield return StartCoroutine(bgFade.FadeIn());

        Coroutine loading = ShowPopupLoading(1.0f);
        // A loading popup stays up while the orichalcum sync is awaited, and it is hidden after
        // the sync.
        yield return net.SyncOrichalcum(true);
        HidePopupLoading(loading);

        if (showStage || CheckShowShop(0) || CheckShowEndless(0)) {
            UpdateStageCell();
        }
        if (showStage) {
            // untouchView stays active through the stage popup and any gate handling, and it is
            // switched off at the end of this block.
            untouchView.SetActive(true);
            UnlockType utype = GetUnlockMap();
            PopupObject(PopupCategory.STAGE).SetUnlock(utype);
            int next = missionNo + 1;
            setMission(next);
            yield return StartCoroutine(ShowPopup(PopupCategory.STAGE, true));

            yield return new WaitForSeconds(0.2f);

            // Every Define.STAGE_COUNT missions there is a gate: next % STAGE_COUNT == 0 selects
            // it and next / STAGE_COUNT is its id. A lock reason of 0 becomes -99 if the gate was
            // already opened, or else the unlock animation plays. Both 0 and -99 open stage info
            // with an ad, while any other reason shows the gate dialog. A stage that is not a gate
            // keeps 0.
            int unlock = 0;
            int id = next / Define.STAGE_COUNT;
            if (next % Define.STAGE_COUNT == 0) {
                unlock = GetGateLockReason(id);
                if (unlock == 0) {
                    if (storage.LoadUnlockGate(id)) {
                        unlock = -99;
                    }
                    else {
                        yield return StartCoroutine(UnlockGate(id));
                    }
                }
            }
            if (unlock == 0 || unlock == -99) {
                sequence = GameSequence.STAGEINFOIN;
                Debug.Log("リザルト「次のレベル」⇒シゴト詳細画面遷移時広告");
                ShowInterstitial(true);
            }
            else {
                ShowGateDialog(id, unlock);
            }
            yield return null;

            untouchView.SetActive(false);
        }

        isUnlockEquipment = CheckEquipmentUnlock();
        // The banner returns only on the plain title path, and not while the mode-change tutorial
        // is still pending.
        if (!isRetry && !nextStage && !CheckShowModeChange(1)) {
            ShowBanner(true);
        }
    }

    /// <summary>
    /// Advances the in-game tutorial after an event. When it is finished, a living automaton goes
    /// to STANDBY with the battery allowed, and a dead one goes DOWN; the tutorial view is then
    /// hidden. When it is not finished and the automaton is alive, the game waits with the battery
    /// blocked and moves to the next page. A death before the end changes nothing.
    /// </summary>
    private IEnumerator SetTutorial(bool isDeath)
    {
        if (showsTutorial && tutorial.IsCheck()) {
            bool isFinish = false;
            isFinish = tutorial.CheckFinish();

            if (isFinish) {
                lock (this) {
                    if (!isDeath) {
                        automata.status = AutomataStatus.STANDBY;
                        sequence = GameSequence.WAIT;
                        canUseBattery = true;
                    }
                    else {
                        automata.status = AutomataStatus.DOWN;
                    }
                }

                showsTutorial = false;
                yield return StartCoroutine(manageAnim.tutorial.OUT());
                ViewObject(ViewCategory.TUTORIAL).SetActive(false);
            }
            else if (!isDeath) {
                sequence = GameSequence.TUTORIALWAIT;
                canUseBattery = false;
                tutorial.Next();
            }
        }

        yield return new WaitForSeconds(0.0f);
    }

    /// <summary>
    /// Reports whether the first-play, shop or endless tutorial machine is active; the mode-change,
    /// one-time item and character-change machines are not checked.
    /// </summary>
    private bool CheckTutorialSequence()
    {
        if (firstSequence != TutorialSequence.EMPTY) {
            return true;
        }
        if (shopSequence != TutorialSequence.EMPTY) {
            return true;
        }
        if (endlessSequence != TutorialSequence.EMPTY) {
            return true;
        }

        return false;
    }

    private void UpdateUnlockTutorial()
    {
        // The tap icon goes by priority: none while the title tutorial or first play is pending,
        // then the endless hint, which is shown only in normal mode and otherwise left as it was,
        // then the shop hint, else icon 0.
        if (showTitleTutorial || storage.LoadShowFirst() < 2) {
            ShowTapIcon(-1);
        }
        else if (CheckShowEndless(1)) {
            if (IsGameModeNormal()) {
                ShowTapIcon(2);
            }
        }
        else if (CheckShowShop(1)) {
            ShowTapIcon(1);
        }
        else {
            ShowTapIcon(0);
        }

        // Each block below starts one step of a tutorial when its screen and unlock check match,
        // moving its state from EMPTY to INIT the first time. Each started coroutine moves that
        // state on by one step.
        if (sequence == GameSequence.TITLE || showTitleTutorial) {
            if (IsGameModeNormal() && CheckShowFirst(1)) {
                if (firstSequence == TutorialSequence.EMPTY) {
                    firstSequence = TutorialSequence.INIT;
                }
                StartCoroutine(FirstTutorial());
            }
        }
        if (sequence == GameSequence.SHOPWAIT && CheckShowShop(1)) {
            if (shopSequence == TutorialSequence.EMPTY) {
                // tutorialpage is cleared to -1 so ShopTutorial treats its first page as a page
                // change.
                tutorialpage = -1;
                shopSequence = TutorialSequence.INIT;
            }
            StartCoroutine(ShopTutorial());
        }
        if (sequence == GameSequence.TITLE || showTitleTutorial) {
            if (IsGameModeEndless() && CheckShowEndless(1)) {
                if (endlessSequence == TutorialSequence.EMPTY) {
                    endlessSequence = TutorialSequence.INIT;
                }
                StartCoroutine(EndlessTutorial());
            }
        }
        // The mode-change tutorial needs endless progress of 3 or more, set by GameEnd after an
        // endless game that followed the endless tutorial.
        if (storage.LoadShowEndless() >= 3 && sequence == GameSequence.TITLE && IsGameModeEndless() && CheckShowModeChange(1)) {
            if (modechangeSequence == TutorialSequence.EMPTY) {
                modechangeSequence = TutorialSequence.INIT;
            }
            StartCoroutine(ModeChangeTutorial());
        }
        if (sequence == GameSequence.STAGEINFOWAIT || showTitleTutorial) {
            if (CheckShowOnetime(1)) {
                if (onetimeitemSequence == TutorialSequence.EMPTY) {
                    onetimeitemSequence = TutorialSequence.INIT;
                }
                StartCoroutine(OnetimeItemTutorial());
            }
        }
        if (sequence == GameSequence.CHARACHANGEWAIT && CheckShowCharaChange(1)) {
            if (charachangeSequence == TutorialSequence.EMPTY) {
                charachangeSequence = TutorialSequence.INIT;
            }
            StartCoroutine(CharaChangeTutorial());
        }
    }

    /// <summary>
    /// One step per call: INIT opens the view and locks the replay toggle and stage scroll, START
    /// plays the IN animation, NEXT shows the next page, and WAIT does nothing in the switch. When
    /// the tutorial reports finished, the state becomes FINISH. The next call saves first-play
    /// progress 2, returns to EMPTY and turns on the in-game tutorial through showsTutorial.
    /// </summary>
    private IEnumerator FirstTutorial()
    {
        switch (firstSequence) {
            case TutorialSequence.INIT:
                firstSequence = TutorialSequence.START;
                tutorial.SetExplain(-90001, 0);
                ViewObject(ViewCategory.TUTORIAL).SetActive(true);
                showTitleTutorial = true;
                toggleEveryPlay.enabled = false;
                stageScrollView.enabled = false;
                break;
            case TutorialSequence.START:
                firstSequence = TutorialSequence.NEXT;
                yield return StartCoroutine(manageAnim.tutorial.IN());
                break;
            case TutorialSequence.NEXT:
                firstSequence = TutorialSequence.WAIT;
                tutorial.Next();
                break;
            case TutorialSequence.FINISH:
                storage.SaveShowFirst(2);
                firstSequence = TutorialSequence.EMPTY;
                yield return new WaitForSeconds(0.1f);
                tutorial.Next();
                yield return new WaitForSeconds(0.5f);
                showsTutorial = true;
                showTitleTutorial = false;
                toggleEveryPlay.enabled = true;
                break;
        }
        if (tutorial.IsCheck()) {
            // Only the tap target that matches the current touch area is shown; 5555, 3333 and
            // 1111 are the same codes that NextTutorial acts on.
            tapStage.gameObject.SetActive(tutorial.CanTouchArea() == 5555);
            tapPlay.gameObject.SetActive(tutorial.CanTouchArea() == 3333);
            tapSelect.gameObject.SetActive(tutorial.CanTouchArea() == 1111);
            if (tutorial.CheckFinish()) {
                stageScrollView.enabled = true;
                firstSequence = TutorialSequence.FINISH;
                tutorial.SetExplain(0, 0);
            }
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Follows the same step pattern as FirstTutorial. INIT also writes the shop tutorial flag to
    /// storageI, and FINISH saves shop progress 2 and shows the speech bubble.
    /// </summary>
    private IEnumerator ShopTutorial()
    {
        switch (shopSequence) {
            case TutorialSequence.INIT:
                storageI.SaveTutorialShop(1);
                shopSequence = TutorialSequence.START;
                tutorial.SetExplain(-10001, 0);
                ViewObject(ViewCategory.TUTORIAL).SetActive(true);
                break;
            case TutorialSequence.START:
                shopSequence = TutorialSequence.NEXT;
                yield return StartCoroutine(manageAnim.tutorial.IN());
                break;
            case TutorialSequence.NEXT:
                shopSequence = TutorialSequence.WAIT;
                tutorial.Next();
                break;
            case TutorialSequence.FINISH:
                storage.SaveShowShop(2);
                StartCoroutine(announce.Hide());
                shopSequence = TutorialSequence.EMPTY;
                shopFukidashi.SetActive(true);
                break;
        }
        int page = tutorial.currentpage;
        // Views change only when the page differs from the cached tutorialpage. Pages 10, 11 and
        // 12 each show one shop menu: equipment, trade, then power-up; other pages leave the menus
        // alone.
        if (tutorialpage != page) {
            tutorialpage = page;
            if (page >= 10 && page <= 12) {
                bool activePower = false;
                bool activeEquip = false;
                bool activeTrade = false;
                switch (page) {
                    case 10:
                        activePower = false;
                        activeEquip = true;
                        activeTrade = false;
                        break;
                    case 11:
                        activePower = false;
                        activeEquip = false;
                        activeTrade = true;
                        break;
                    case 12:
                        activePower = true;
                        activeEquip = false;
                        activeTrade = false;
                        break;
                }
                manageSound.PlayPaperIN();
                ViewObject(ViewCategory.MENU_POWERUP).SetActive(activePower);
                ViewObject(ViewCategory.MENU_EQUIP).SetActive(activeEquip);
                ViewObject(ViewCategory.SCROLL_EQUIPMENT).SetActive(activeEquip);
                ViewObject(ViewCategory.MENU_TRADE).SetActive(activeTrade);
                ViewObject(ViewCategory.SCROLL_GEMTRADE).SetActive(activeTrade);
                ViewObject(ViewCategory.SHOPTRADEMAG).SetActive(activeTrade);
            }
        }
        // On finish the view animates out, the state becomes FINISH and the page cache is cleared,
        // so the next call runs the FINISH case.
        if (tutorial.IsCheck() && tutorial.CheckFinish()) {
            yield return StartCoroutine(manageAnim.tutorial.OUT());
            ViewObject(ViewCategory.TUTORIAL).SetActive(false);
            shopSequence = TutorialSequence.FINISH;
            tutorialpage = -1;
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Follows the same pattern for endless mode. INIT also hides the banner. On finish the tap
    /// icons are hidden and the tutorial moves one more page. FINISH then saves endless progress 2
    /// and changes mode-change progress from 0 to 1, which allows ModeChangeTutorial.
    /// </summary>
    private IEnumerator EndlessTutorial()
    {
        Debug.Log("EndlessTutorial() " + endlessSequence.ToString() + " endless-" + storage.LoadShowEndless().ToString());
        switch (endlessSequence) {
            case TutorialSequence.INIT:
                endlessSequence = TutorialSequence.START;
                tutorial.SetExplain(-20001, 0);
                ViewObject(ViewCategory.TUTORIAL).SetActive(true);
                showTitleTutorial = true;
                toggleEveryPlay.enabled = false;
                ShowBanner(false);
                break;
            case TutorialSequence.START:
                endlessSequence = TutorialSequence.NEXT;
                yield return StartCoroutine(manageAnim.tutorial.IN());
                break;
            case TutorialSequence.NEXT:
                endlessSequence = TutorialSequence.WAIT;
                tutorial.Next();
                break;
            case TutorialSequence.FINISH:
                storage.SaveShowEndless(2);
                StartCoroutine(announce.Hide());
                endlessSequence = TutorialSequence.EMPTY;
                showTitleTutorial = false;
                toggleEveryPlay.enabled = true;
                if (storage.LoadShowModeChange() == 0) {
                    storage.SaveShowModeChange(1);
                }
                break;
        }
        if (tutorial.IsCheck()) {
            tapStage.gameObject.SetActive(tutorial.CanTouchArea() == 5555);
            tapPlay.gameObject.SetActive(tutorial.CanTouchArea() == 3333);
            if (tutorial.CheckFinish()) {
                yield return StartCoroutine(manageAnim.tutorial.OUT());
                ViewObject(ViewCategory.TUTORIAL).SetActive(false);
                tapStage.gameObject.SetActive(false);
                tapPlay.gameObject.SetActive(false);

                endlessSequence = TutorialSequence.FINISH;
                tutorial.Next();
            }
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Follows the same pattern for the mode switch. Its FINISH saves progress 2 and brings the
    /// banner back.
    /// </summary>
    private IEnumerator ModeChangeTutorial()
    {
        Debug.Log("ModeChangeTutorial() " + shopSequence.ToString());
        switch (modechangeSequence) {
            case TutorialSequence.INIT:
                modechangeSequence = TutorialSequence.START;
                tutorial.SetExplain(-25001, 0);
                ViewObject(ViewCategory.TUTORIAL).SetActive(true);
                break;
            case TutorialSequence.START:
                modechangeSequence = TutorialSequence.NEXT;
                yield return StartCoroutine(manageAnim.tutorial.IN());
                break;
            case TutorialSequence.NEXT:
                modechangeSequence = TutorialSequence.WAIT;
                tutorial.Next();
                break;
            case TutorialSequence.FINISH:
                storage.SaveShowModeChange(2);
                StartCoroutine(announce.Hide());
                modechangeSequence = TutorialSequence.EMPTY;

                ShowBanner(true);
                break;
        }
        if (tutorial.IsCheck() && tutorial.CheckFinish()) {
            yield return StartCoroutine(manageAnim.tutorial.OUT());
            ViewObject(ViewCategory.TUTORIAL).SetActive(false);
            modechangeSequence = TutorialSequence.FINISH;
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Follows the same pattern for one-time items. INIT hides the banner, and FINISH saves
    /// progress 2 to storageI.
    /// </summary>
    private IEnumerator OnetimeItemTutorial()
    {
        Debug.Log("OnetimeItemTutorial() " + onetimeitemSequence.ToString() + " onetime-" + storage.LoadShowEndless().ToString());
        switch (onetimeitemSequence) {
            case TutorialSequence.INIT:
                onetimeitemSequence = TutorialSequence.START;
                tutorial.SetExplain(-30001, 0);
                ViewObject(ViewCategory.TUTORIAL).SetActive(true);
                showTitleTutorial = true;
                toggleEveryPlay.enabled = false;
                ShowBanner(false);
                break;
            case TutorialSequence.START:
                onetimeitemSequence = TutorialSequence.NEXT;
                yield return StartCoroutine(manageAnim.tutorial.IN());
                break;
            case TutorialSequence.NEXT:
                onetimeitemSequence = TutorialSequence.WAIT;
                tutorial.Next();
                break;
            case TutorialSequence.FINISH:
                storageI.SaveTutorial(2);
                StartCoroutine(announce.Hide());
                onetimeitemSequence = TutorialSequence.EMPTY;
                showTitleTutorial = false;
                toggleEveryPlay.enabled = true;
                break;
        }
        if (tutorial.IsCheck() && tutorial.CheckFinish()) {
            yield return StartCoroutine(manageAnim.tutorial.OUT());
            ViewObject(ViewCategory.TUTORIAL).SetActive(false);
            onetimeitemSequence = TutorialSequence.FINISH;
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Follows the same pattern for character change, and FINISH saves character-change progress 2.
    /// </summary>
    private IEnumerator CharaChangeTutorial()
    {
        Debug.Log("CharaChangeTutorial() " + charachangeSequence.ToString() + " onetime-" + storage.LoadShowEndless().ToString());
        switch (charachangeSequence) {
            case TutorialSequence.INIT:
                charachangeSequence = TutorialSequence.START;
                tutorial.SetExplain(-40001, 0);
                ViewObject(ViewCategory.TUTORIAL).SetActive(true);
                showTitleTutorial = true;
                toggleEveryPlay.enabled = false;
                break;
            case TutorialSequence.START:
                charachangeSequence = TutorialSequence.NEXT;
                yield return StartCoroutine(manageAnim.tutorial.IN());
                break;
            case TutorialSequence.NEXT:
                charachangeSequence = TutorialSequence.WAIT;
                tutorial.Next();
                break;
            case TutorialSequence.FINISH:
                storage.SaveShowCharaChange(2);
                StartCoroutine(announce.Hide());
                charachangeSequence = TutorialSequence.EMPTY;
                showTitleTutorial = false;
                toggleEveryPlay.enabled = true;
                break;
        }
        if (tutorial.IsCheck() && tutorial.CheckFinish()) {
            yield return StartCoroutine(manageAnim.tutorial.OUT());
            ViewObject(ViewCategory.TUTORIAL).SetActive(false);
            charachangeSequence = TutorialSequence.FINISH;
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// The last id is cached, so a repeated id does nothing. An id that matches no index, such as
    /// -1, turns every icon off.
    /// </summary>
    private void ShowTapIcon(int id)
    {
        if (id == OldShowIconID) {
            return;
        }
        OldShowIconID = id;
        for (int i = 0; i < tapIcons.Length; i++) {
            tapIcons[i].SetActive(id == i);
        }
    }

    /// <summary>
    /// Handles a tap while the tutorial is checking input. 1111 opens stage info for mission 0.
    /// 5555 enters the stage during first play with the banner hidden, or otherwise opens stage
    /// info. 3333 starts the stage. Any other code changes no sequence, but still hides the tap
    /// targets and turns the page.
    /// </summary>
    private void NextTutorial(int taparea)
    {
        if (!tutorial.IsCheck()) {
            return;
        }

        bool next = true;
        switch (taparea) {
            case 1111:
                setMission(0);
                sequence = GameSequence.STAGEINFOIN;
                break;
            case 5555:
                if (CheckShowFirst(1)) {
                    ShowBanner(false);
                    sequence = GameSequence.STAGEIN;
                }
                else {
                    sequence = GameSequence.STAGEINFOIN;
                }
                break;
            case 3333:
                sequence = GameSequence.STAGEINFOSTART;
                StartCoroutine(announce.Hide());
                break;
        }
        tapStage.gameObject.SetActive(false);
        tapPlay.gameObject.SetActive(false);
        tapSelect.gameObject.SetActive(false);

        if (next) {
            tutorial.Next();
        }
    }

    /// <summary>
    /// The announce is skipped while a tutorial shows, when announces are off, after a once-only
    /// announce was used, or during bonus time. Each type maps to a 1-based mission number and
    /// shows only on that mission. An unlisted type keeps id -1 and never matches. Only the level 1
    /// and level 2 types are once-only.
    /// </summary>
    private void CheckAnnounce(AnnounceType type)
    {
        if (showsTutorial) {
            return;
        }
        if (!showAnnounce) {
            return;
        }
        if (usedAnnounce) {
            return;
        }
        if (usesBonusTime) {
            return;
        }
        int id = -1;
        bool used = false;
        switch (type) {
            case AnnounceType.LEVEL1_4:
                id = 1;
                used = true;
                break;
            case AnnounceType.LEVEL2_4:
                id = 2;
                used = true;
                break;
            case AnnounceType.LEVEL3_1:
                id = 3;
                break;
            case AnnounceType.LEVEL16_1:
                id = 16;
                break;
        }
        if (missionNo + 1 != id) {
            return;
        }
        StartCoroutine(FadeAnnounce(type, used));
    }

    /// <summary>
    /// Nothing happens while an announce is already visible. Otherwise it shows, holds for 2 s,
    /// starts hiding without waiting, and marks a once-only announce as used.
    /// </summary>
    private IEnumerator FadeAnnounce(AnnounceType type, bool used)
    {
        if (announce.showing) {
            yield return new WaitForSeconds(0);
        }
        else {
            yield return StartCoroutine(announce.Show(type));
            yield return new WaitForSeconds(2);
            StartCoroutine(announce.Hide());
            if (used && !usedAnnounce) {
                usedAnnounce = true;
            }
        }
    }
}
