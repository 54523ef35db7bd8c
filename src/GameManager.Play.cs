using UnityEngine;
using System.Collections;

/// <summary>
/// GameManager: the play itself, from the start of a run to its end.
/// </summary>
public partial class GameManager : MonoBehaviour, IButtonConfig, IEventConfig {

	/// <summary>
	/// GAMESTART: the field, battery, depth and counters for the chosen mission or endless level, the
	/// one-time items and equipment of this run, the tutorial and the recording, then play.
	/// </summary>
	private IEnumerator GameStart()
	{
		Debug.Log("GameStart " + gamemode + " " + GameLevel());
		ShowBanner(false);
		startsMission = false;
		isStageInfoOuted = false;
		currentMission = getMission();
		toughCount = GetToughEnchant() + GetToughOnetimeItem();
		// a one-time item's first use is its free trial; from now on it is charged
		foreach (OnetimeItem item in onetimeItems) {
			if (item.IsSelected()) {
				storageI.SaveUsedOnetimeItem(item.GetOnetimeName());
			}
		}
		storage.MasterSave();
		// GameInit has put the field's views back since the last run; the field is refilled for this mission
		RefreshRock();
		BatteryInit();
		DepthInit();
		ViewObject(Consts.ViewCategory.TITLE).SetActive(false);
		ViewObject(Consts.ViewCategory.TOUCH).SetActive(false);
		ShowGameInfo();
		manageSound.PlayGame(gamemode, 0f);
		if (storage.LoadEverPlay() && everyplayRecorder.RecordAvailable) {
			everyplayRecorder.StartRecording();
		}
		if (showsTutorial) {
			ViewObject(Consts.ViewCategory.TUTORIAL).SetActive(true);
			StartCoroutine(manageAnim.tutorial.IN());
		}
		yield return new WaitForSeconds(0.5f);
		sequence = showsTutorial ? Consts.GameSequence.TUTORIALWAIT : Consts.GameSequence.WAIT;
	}

	/// <summary>
	/// The play's information bars at the top and bottom come in.
	/// </summary>
	private void ShowGameInfo()
	{
		ViewObject(Consts.ViewCategory.FIXED_INFO_TOP).SetActive(true);
		ViewObject(Consts.ViewCategory.FIXED_INFO_BOTTOM).SetActive(true);
		StartCoroutine(manageAnim.info.IN());
		StartCoroutine(manageAnim.info2.IN());
	}

	/// <summary>
	/// One tap taken from the stack: 0 right and 1 left mine a column, 98 pauses, 99 sets off a full
	/// burst meter, 1000 turns a tutorial page that waits for a tap anywhere. While a tutorial waits,
	/// only the area it points at counts.
	/// </summary>
	private void SetProcess(int id)
	{
		if (id == 1000) {
			if (ViewObject(Consts.ViewCategory.TUTORIAL).activeSelf && !tutorial.IsCheck() && !tutorial.IsWait()) {
				tutorial.Next();
			}
			return;
		}
		if (sequence == Consts.GameSequence.TUTORIALWAIT) {
			int area = tutorial.CanTouchArea();
			if (!tutorial.IsCheck() || tutorial.IsWait() || (area >= 0 && area != id)) {
				return;
			}
		} else if (sequence != Consts.GameSequence.WAIT) {
			return;
		}
		switch (id) {
		case 0:
		case 1:
			mineTapAreaNow = id;
			sequence = Consts.GameSequence.PROCESS;
			break;
		case 98:
			sequence = Consts.GameSequence.GAMEPAUSEIN;
			break;
		case 99:
			if (burst.IsFullMeter && !usesSpecialRock) {
				StartCoroutine(BurstProcess());
			}
			break;
		}
	}

	/// <summary>
	/// PROCESS: one mining step in the tapped column. A rock breaks when the power is above its hardness,
	/// else the tap wears the hardness down (an unbreakable one breaks only in a burst or bonus time);
	/// what it held is counted, the field moves on, and the step ends in a death, a cleared mission, the
	/// tutorial's next page or the next tap.
	/// </summary>
	private IEnumerator GameProcess()
	{
		int tap = mineTapAreaNow;
		bool isSideMove = mineTapAreaOld >= 0 && tap != mineTapAreaOld;
		// Column 1 lies half a row below column 0: a step from the left column to the right one mines the
		// same row, every other step mines the next row and pushes the field up.
		int mineY = (mineTapAreaOld < 0 || (isSideMove && tap == 1)) ? 0 : 1;
		Rock rock = rocks[tap, mineY];
		Consts.RockType type = rock.type;
		bool isEmpty = rock.category == Consts.RockCategory.MINED || rock.category == Consts.RockCategory.EMPTY;
		int power = GetPower(true);
		bool canBreaking = isEmpty || ((type == Consts.RockType.UNBREAK) ? (usesSpecialRock || usesBonusTime) : power > rock.hardlv - rock.wear);
		if (!canBreaking && type != Consts.RockType.UNBREAK) {
			// a hard rock gives way to the taps: each wears the power off its hardness
			rock.wear += power;
		}
		if (!isStarted) {
			isStarted = true;
			canUseBattery = !showsTutorial;
		}
		if (countdownPanic > 0) {
			countdownPanic--;
		}
		automata.status = canBreaking ? Consts.AutomataStatus.MINE : Consts.AutomataStatus.HOLD;

		bool isDeath = false;
		bool isDrop = false;
		bool isReverse = false;
		bool isAntiGrav = false;
		bool isPanic = false;
		if (canBreaking && !isEmpty) {
			isDrop = rock.IsRockTypeDrop() && mineY > 0;
			isReverse = type == Consts.RockType.REVERSE || type == Consts.RockType.GYRATE;
			isAntiGrav = type == Consts.RockType.ANTIGRAV || type == Consts.RockType.GYRATE;
			isPanic = type == Consts.RockType.PANIC;
			if (isPanic) {
				countdownPanic = 10;
			}
			// Water floods the automaton unless a burst, bonus time, durable equipment or a tough charge
			// keeps it safe.
			if (rock.IsCategoryDeath() && type == Consts.RockType.WATER && !usesSpecialRock && !usesBonusTime && !rock.checkEquip) {
				if (toughCount > 0) {
					toughCount--;
				} else {
					isDeath = true;
				}
			}
			if (!isDeath) {
				MineRock(rock);
			}
			AddBreak(1);
		}
		yield return StartCoroutine(PushRock(canBreaking, isDrop, tap, mineY, isSideMove, mineY > 0, isReverse, isAntiGrav, isPanic, usesSpecialRock));
		if (isDeathState) {
			// the battery died during the step: the run has ended, and GameFinish takes it from here
			yield break;
		}

		if (canBreaking) {
			int depth = GetDepthINT();
			AddDepthMeter(isSideMove, isDrop);
			mineTapAreaOld = tap;
			mineCounter++;
			// every ten metres the mission may have something to say
			if (GetDepthINT() / 10 != depth / 10) {
				CheckAnnounce(Consts.AnnounceType.LEVEL1_4);
				CheckAnnounce(Consts.AnnounceType.LEVEL2_4);
				CheckAnnounce(Consts.AnnounceType.LEVEL3_1);
				CheckAnnounce(Consts.AnnounceType.LEVEL16_1);
			}
		}
		if (isDeath) {
			isDeathState = true;
			message.SetMessage(Consts.MessType.SHORTED);
			KPI.Death(gamemode, KPI.DeathSubEvent.Died, GameLevel());
			StartCoroutine(SetTutorial(true));
			StartCoroutine(GameFinish(false));
			yield break;
		}
		automata.status = Consts.AutomataStatus.STANDBY;
		if (!usesBonusTime && CheckMission()) {
			sequence = Consts.GameSequence.GAMECLEAR;
			yield break;
		}
		sequence = Consts.GameSequence.WAIT;
		yield return StartCoroutine(SetTutorial(false));
	}

	/// <summary>
	/// What a broken rock gives: gems, charge, the special meter, and its score.
	/// </summary>
	private void MineRock(Rock rock)
	{
		Consts.RockType type = rock.type;
		bool isGem = Utility.IsGem(type);
		int alchemy = GetAlchemy(true, isGem, type == Consts.RockType.ORICHALCUM, rock.treasure, rock.hardlv);
		switch (type) {
		case Consts.RockType.FASTCHARGER:
		case Consts.RockType.MEGABATTERY:
		case Consts.RockType.SPECIAL:
		case Consts.RockType.MIRACLE:
			float charge = GetCharge(type);
			battery.Charge(charge);
			DrawUpMessageCharge((int)charge);
			if (type == Consts.RockType.SPECIAL || type == Consts.RockType.MIRACLE) {
				StartCoroutine(AddSpecialMeter(type == Consts.RockType.MIRACLE));
			}
			break;
		case Consts.RockType.ALCHEMIST:
			GainGem(Consts.RockType.RUBY, alchemy);
			GainGem(Consts.RockType.EMERALD, alchemy);
			GainGem(Consts.RockType.SAPPHIRE, alchemy);
			break;
		}
		if (isGem) {
			GainGem(type, alchemy);
		}
		AddScore(type, alchemy);
	}

	private void GainGem(Consts.RockType type, int num)
	{
		ScoreCount(type, num);
		gems[Utility.GetGemNumber(type)] += num;
		DrawUpMessageGem(num, type);
	}

	/// <summary>
	/// A full meter set off: for a few seconds every rock breaks, the battery rests and scores grow.
	/// </summary>
	private IEnumerator BurstProcess()
	{
		usesSpecialRock = true;
		preparesBurst = false;
		burstCount++;
		manageSound.PlaySpecial();
		yield return StartCoroutine(burst.FadeOutMessage());
		yield return new WaitForSeconds(5f);
		usesSpecialRock = false;
		burst.Reset(GetBurst());
	}

	/// <summary>
	/// GAMEPAUSEIN / GAMEPAUSEOUT: the pause menu with its score board, and back to play.
	/// </summary>
	private IEnumerator GamePause(bool pause)
	{
		if (pause) {
			bool isNormal = IsGameModeNormal();
			MissionStageData mission = getMission();
			string text = isNormal ? mission.explain : string.Format(Utility.LocalizeText(Define.GAMEMODE_EXPLAIN[(int)gamemode][0]), mission.id);
			manageSound.PlayPaused();
			manageSound.PauseBGM();
			ViewObject(Consts.ViewCategory.PAUSEMENU_M).SetActive(true);
			scoreborads[1].SetBoard(Consts.ScoreBoardType.PAUSE, isNormal, isNormal ? missionNo + 1 : endlessLV,
				automata.atlas, automata.name(automata.status), 0, false, false, text, string.Empty);
			SetScoreBoardNum(1);
			yield return new WaitForSeconds(0.3f);
			sequence = Consts.GameSequence.PAUSEMENU;
		} else {
			manageSound.PlayReturned();
			manageSound.ResumeBGM();
			ViewObject(Consts.ViewCategory.PAUSEMENU_M).SetActive(false);
			yield return new WaitForSeconds(0.3f);
			sequence = Consts.GameSequence.WAIT;
		}
	}

	/// <summary>
	/// GAMECLEAR: the mission is met. Bonus time follows, in which everything breaks and the battery
	/// holds, and then the run ends through GAMEMISSIONEXIT.
	/// </summary>
	private IEnumerator GameClear()
	{
		usesBonusTime = true;
		battery.isBonusTime = true;
		message.SetMessage(Consts.MessType.CLEAR);
		ViewObject(Consts.ViewCategory.MESSAGE).SetActive(true);
		StartCoroutine(manageAnim.message.IN());
		yield return new WaitForSeconds(1f);
		message.SetMessage(Consts.MessType.BONUSTIME);
		sequence = Consts.GameSequence.WAIT;
		yield return new WaitForSeconds(5f);
		// Bonus time ends between taps; a run left from the pause menu has reset the flag.
		while (usesBonusTime && sequence != Consts.GameSequence.WAIT) {
			yield return null;
		}
		if (usesBonusTime) {
			sequence = Consts.GameSequence.GAMEMISSIONEXIT;
		}
	}

	/// <summary>
	/// The end of a run: by death or an empty battery (false) or after bonus time (true). The result
	/// follows, and in a normal mission a continue is offered where CheckRecharge allows it.
	/// </summary>
	private IEnumerator GameFinish(bool isMissionExit)
	{
		canUseBattery = false;
		sequence = Consts.GameSequence.GAMESTOP;
		if (!isMissionExit) {
			automata.status = Consts.AutomataStatus.DOWN;
		}
		manageSound.PitchBGM(false);
		ViewObject(Consts.ViewCategory.MESSAGE).SetActive(true);
		StartCoroutine(manageAnim.message.IN());
		yield return new WaitForSeconds(1.5f);
		sequence = Consts.GameSequence.GAMERESULT;
		while (sequence == Consts.GameSequence.GAMERESULT || sequence == Consts.GameSequence.GAMESTOP) {
			yield return null;
		}
		if (!isMissionExit && sequence == Consts.GameSequence.GAMERESULTWAIT && IsGameModeNormal() && CheckRecharge()) {
			sequence = Consts.GameSequence.RECHARGEPROCESS;
		}
	}

	/// <summary>
	/// After a continue: the battery recharged and play resumes where it stopped.
	/// </summary>
	private IEnumerator GameRestart()
	{
		isDeathState = false;
		usesRecharge = false;
		automata.status = Consts.AutomataStatus.STANDBY;
		battery.isForceEmpty = false;
		battery.ChargeFull();
		// the free trial continue is used up; the next one costs orichalcum
		if (storage.IsTrialContinue()) {
			storage.SaveFirstGameOver(10);
		}
		ViewObject(Consts.ViewCategory.RESULT).SetActive(false);
		ViewObject(Consts.ViewCategory.MESSAGE).SetActive(false);
		ShowGameInfo();
		manageSound.ResumeBGM();
		yield return new WaitForSeconds(0.3f);
		canUseBattery = true;
		sequence = Consts.GameSequence.WAIT;
	}
}
