/*
 * Builds each new row of rocks as the mine advances: AddRock places every slot of row y, draws a
 * category and then a type by weighted random picks, and layers on fixed-rock entries, treasure,
 * hardness and enchant flags. CreateRockCategory and CreateRockType draw from cumulative weights
 * that RockCategoryIncidence and RockTypeIncidence compute from the depthLV incidence tables, the
 * current mission's spawn flags and the selected enchants. Shared state links the draws:
 * rockCounter counts rows added and gates the opening rows, skipCounterL/R spread OTHER and DEATH
 * rocks between the two columns, and addsSpecialRock and addsRotationRock, once set, cut the
 * weights of later draws. The file also checks unlocks against the stored clear count, creates
 * confetti once, and refreshes the on-screen numbers on every other UpdateNums call.
 */
using UnityEngine;

public partial class GameManager : MonoBehaviour, IButtonConfig, IEventConfig {
	/// <summary>
	/// Refills array row y for the next mine row, whose absolute index is rockCounter. Slots
	/// holding null are skipped. Each slot is placed, given a category and type, then overridden by
	/// a matching fixed-rock entry if there is one, and finally flagged for treasure and enchants.
	/// </summary>
	void AddRock (int y) {
		for (int x = 0; x < Define.ROCK_MAX_X; x ++) {
			if (rocks[x, y] != null) {
				Vector3 position = Vector3.zero;
				// Columns alternate sides and the right column sits half a step lower. For x = 0,
				// y = 0 the position is (+WID, 0); for x = 1, y = 0 it is (-WID, -HEI); for x = 0,
				// y = 1 it is (+WID, -2·HEI).
				position.x += Define.ROCK_MERGIN_WID * (-2 * x + 1);
				position.y += Define.ROCK_MERGIN_HEI * (2 * y + x) * -1;
				
				rocks[x, y].gameObject.SetActive (true);
				rocks[x, y].position = position;
				bool typeFound = true;
				// The category is drawn first, because CreateRockType picks only among the types
				// of that category.
				Consts.RockCategory category = CreateRockCategory (x, y);
				Consts.RockType type = CreateRockType (x, y, category, out typeFound);
				// typeFound is false only when a UNIQUE draw selects no type. In that case the
				// slot falls back to an ordinary JEWEL/ORE rock.
				if (!typeFound) {
					category = Consts.RockCategory.JEWEL;
					type = Consts.RockType.ORE;
				}
				bool isROCKFIX = false;
				bool isTREASURE = false;
				int hardlv = 0;
				RockFix rockfix = CheckRockFix (x, rockCounter);
				// AddRock treats an lv of -1 as "no fixed entry". A matching entry replaces the
				// random category and type, along with treasure and hardness.
				if (rockfix.lv != -1) {
					isROCKFIX = true;
					isTREASURE = rockfix.isTREASURE;
					hardlv = rockfix.hardlv;
					category = rockfix.category;
					type = rockfix.type;
				}
				else {
					isROCKFIX = (rockfix.lv != -1);
					isTREASURE = CheckTreasure (x, y, category, type);
					hardlv = GetHardLV (x, y, category, type);
				}
				// The Pandora box can still make a rock treasure after the random or fixed
				// decision said no. It never clears a treasure already granted.
				if (!isTREASURE) {
					isTREASURE = CheckPandoraBox (category, type);
				}
				rocks[x, y].checkEquip = CheckEnchant (Consts.EnchantType.DEATH, Consts.ExtraType.DURABLE);
				rocks[x, y].treasure = isTREASURE;
				rocks[x, y].bonus = isTREASURE;
				// See-through is set only on treasure rocks, and only when the TREASURE/SEETHROUGH
				// enchant is active.
				rocks[x, y].seethrough = isTREASURE && CheckEnchant (Consts.EnchantType.TREASURE, Consts.ExtraType.SEETHROUGH);
				rocks[x, y].rockfix = isROCKFIX;
				rocks[x, y].reverse = switchesReverse;
				rocks[x, y].hardlv = hardlv;
				rocks[x, y].category = category;
				rocks[x, y].type = type;
				rocks[x, y].x = x;
				// Stores the absolute row from rockCounter, not the array index y, so fixed-rock
				// matching and row thresholds use mine depth.
				rocks[x, y].y = rockCounter;
			}
		}
		// Incremented once per call, even if every slot was null. All of the "rockCounter < N +
		// ROCK_MAX_Y_OFFSET" thresholds in this file count these calls.
		rockCounter ++;
	}

	/// <summary>
	/// Picks a category for slot (x, y). The first rows are scripted. After that comes a weighted
	/// draw, followed by column-spacing rules that can demote OTHER and DEATH to JEWEL. A UNIQUE
	/// pick sets addsSpecialRock.
	/// </summary>
	Consts.RockCategory CreateRockCategory (int x, int y) {
		// Opening rows: the first three are EMPTY, the fourth is PLAIN in column 0 and JEWEL in
		// column 1, and the fifth is JEWEL in both columns.
		if (rockCounter < 3 + Define.ROCK_MAX_Y_OFFSET) {
			return Consts.RockCategory.EMPTY;
		}
		if (rockCounter < 4 + Define.ROCK_MAX_Y_OFFSET && x == 0) {
			return Consts.RockCategory.PLAIN;
		}
		if (rockCounter < 5 + Define.ROCK_MAX_Y_OFFSET) {
			return Consts.RockCategory.JEWEL;
		}
		Consts.RockCategory category = Consts.RockCategory.EMPTY;
		int per;
		bool decide = false;
		Consts.RockCategory[] CATEGORIES = {
			Consts.RockCategory.DEATH,
			Consts.RockCategory.UNIQUE,
			Consts.RockCategory.OTHER,
			Consts.RockCategory.JEWEL
		};
		int total = 0;
		int[] hits = new int[CATEGORIES.Length];
		// Builds cumulative bounds from the per-category weights. For example, weights 10, 5, 20,
		// 65 give bounds 10, 15, 35, 100 with total 100.
		for (int i = 0; i < CATEGORIES.Length; i ++) {
			hits[i] = RockCategoryIncidence (CATEGORIES[i]);
			total += hits[i];
			if (i > 0) {
				hits[i] += hits[i - 1];
			}
		}
		per = Utility.Random0ToN (total);
		// Returns the first category whose bound is above per. With the bounds above, per = 12
		// gives UNIQUE. If per is not below the last bound (for example, when every weight is
		// zero), JEWEL is used.
		for (int i = 0; i < hits.Length; i ++) {
			if (i == hits.Length - 1) {
				if (per < hits[i]) {
					category = CATEGORIES[i];
				}
				else {
					category = Consts.RockCategory.JEWEL;
				}
			}
			else {
				if (per < hits[i]) {
					category = CATEGORIES[i];
					break;
				}
			}
		}
		// An OTHER rock is kept in column 0 only while skipCounterL[1] < 3 and neither
		// neighbouring column-1 rock (same y, and y - 1 when it exists) reports IsRockTypeDrop.
		// Column 1 mirrors this with y + 1, bounded by the last row index. A kept pick adds 1 to 3
		// to this side's counter and resets the other side's, so one column cannot take OTHER
		// rocks back to back indefinitely.
		if (category == Consts.RockCategory.OTHER) {
			decide = false;
			if (x == 0 && skipCounterL[1] < 3) {
				// When AddRock processes x = 0, rocks[1, y] has not yet been reassigned in this
				// call, so this reads the type it held before the refill.
				decide = !rocks[x + 1, y].IsRockTypeDrop ()
							&& (y <= 0 || !rocks[x + 1, y - 1].IsRockTypeDrop ());
				if (decide) {
					skipCounterL[1] += Utility.RandomRange (1, 3);
					skipCounterR[1] = 0;
				}
			}
			if (x == 1 && skipCounterR[1] < 3) {
				decide = !rocks[x - 1, y].IsRockTypeDrop ()
							&& (y >= Define.ROCK_MAX_Y + Define.ROCK_MAX_Y_OFFSET - 1 || !rocks[x - 1, y + 1].IsRockTypeDrop ());
				if (decide) {
					skipCounterR[1] += Utility.RandomRange (1, 3);
					skipCounterL[1] = 0;
				}
			}
			if (!decide) {
				category = Consts.RockCategory.JEWEL;
			}
		}
		// Same spacing rule as for OTHER, applied to DEATH rocks with counter index 0, a limit of
		// 5, and steps of 1 to 5.
		if (category == Consts.RockCategory.DEATH) {
			decide = false;
			if (x == 0 && skipCounterL[0] < 5) {
				decide = !rocks[x + 1, y].IsCategoryDeath ()
							&& (y <= 0 || !rocks[x + 1, y - 1].IsCategoryDeath ());
				if (decide) {
					skipCounterL[0] += Utility.RandomRange (1, 5);
					skipCounterR[0] = 0;
				}
			}
			if (x == 1 && skipCounterR[0] < 5) {
				decide = !rocks[x - 1, y].IsCategoryDeath ()
							&& (y >= Define.ROCK_MAX_Y + Define.ROCK_MAX_Y_OFFSET - 1 || !rocks[x - 1, y + 1].IsCategoryDeath ());
				if (decide) {
					skipCounterR[0] += Utility.RandomRange (1, 5);
					skipCounterL[0] = 0;
				}
			}
			if (!decide) {
				category = Consts.RockCategory.JEWEL;
			}
		}
		if (category == Consts.RockCategory.UNIQUE) {
			// A UNIQUE pick sets this flag, and RockCategoryIncidence then gives UNIQUE a weight
			// of 0 on later draws.
			addsSpecialRock = true;
		}
		return category;
	}

	/// <summary>
	/// Picks a concrete type within the category using the same cumulative-weight draw. Each
	/// category has its own fallback: JEWEL falls back to ORE, DEATH to WATER, OTHER to DROP.
	/// UNIQUE reports typeFound = false instead.
	/// </summary>
	Consts.RockType CreateRockType (int x, int y, Consts.RockCategory category, out bool typeFound) {
		int per;
		int total = 0;
		typeFound = true;
		Consts.RockType type = Consts.RockType.NORMAL;
		switch (category) {
		// EMPTY maps to the EMPTY type. Any other category not listed below keeps the initial
		// NORMAL.
		default:
			if (category != Consts.RockCategory.EMPTY) {
				break;
			}
			type = Consts.RockType.EMPTY;
			break;
		case Consts.RockCategory.PLAIN:
			type = Consts.RockType.NORMAL;
			break;
		case Consts.RockCategory.JEWEL:
			{
				type = Consts.RockType.ORE;
				// Jewel rocks are plain ORE until row 6 + ROCK_MAX_Y_OFFSET. From then on ORE, GEM
				// or FASTCHARGER is drawn.
				if (rockCounter < 6 + Define.ROCK_MAX_Y_OFFSET) {
					type = Consts.RockType.ORE;
				}
				else {
					Consts.RockType[] ROCK_TYPE = {
						Consts.RockType.ORE,
						Consts.RockType.GEM,
						Consts.RockType.FASTCHARGER
					};
					total = 0;
					int[] hits = new int[ROCK_TYPE.Length];
					for (int i = 0; i < ROCK_TYPE.Length; i ++) {
						hits[i] = RockTypeIncidence (ROCK_TYPE[i]);
						total += hits[i];
						if (i > 0) {
							hits[i] += hits[i - 1];
						}
					}
					per = Utility.Random0ToN (total);
					for (int i = 0; i < hits.Length; i ++) {
						if (i == hits.Length - 1) {
							if (per < hits[i]) {
								type = ROCK_TYPE[i];
							}
							else {
								type = Consts.RockType.ORE;
							}
						}
						else {
							if (per < hits[i]) {
								type = ROCK_TYPE[i];
								break;
							}
						}
					}
					// GEM is only an intermediate result. A second weighted draw among the four
					// gem types replaces it, and if that draw misses every bound the rock becomes
					// ORE.
					if (type == Consts.RockType.GEM) {
						type = Consts.RockType.RUBY;
						Consts.RockType[] GEM_TYPES = {
							Consts.RockType.RUBY,
							Consts.RockType.EMERALD,
							Consts.RockType.SAPPHIRE,
							Consts.RockType.ORICHALCUM
						};
						total = 0;
						int[] gemHits = new int[GEM_TYPES.Length];
						for (int i = 0; i < GEM_TYPES.Length; i ++) {
							gemHits[i] = RockTypeIncidence (GEM_TYPES[i]);
							total += gemHits[i];
							if (i > 0) {
								gemHits[i] += gemHits[i - 1];
							}
						}
						per = Utility.Random0ToN (total);
						for (int j = 0; j < gemHits.Length; j ++) {
							if (j == gemHits.Length - 1) {
								if (per < gemHits[j]) {
									type = GEM_TYPES[j];
								}
								else {
									type = Consts.RockType.ORE;
								}
							}
							else {
								if (per < gemHits[j]) {
									type = GEM_TYPES[j];
									break;
								}
							}
						}
					}
				}
				break;
			}
		case Consts.RockCategory.DEATH:
			{
				Consts.RockType[] DEATH_TYPES = {
					Consts.RockType.WATER,
					Consts.RockType.UNBREAK
				};
				total = 0;
				int[] hits = new int[DEATH_TYPES.Length];
				for (int k = 0; k < DEATH_TYPES.Length; k ++) {
					hits[k] = RockTypeIncidence (DEATH_TYPES[k]);
					total += hits[k];
					if (k > 0) {
						hits[k] += hits[k - 1];
					}
				}
				type = Consts.RockType.EMPTY;
				per = Utility.Random0ToN (total);
				for (int l = 0; l < hits.Length; l ++) {
					if (per < hits[l]) {
						type = DEATH_TYPES[l];
						break;
					}
				}
				// If both death weights are zero the loop selects nothing, so WATER is used.
				if (type == Consts.RockType.EMPTY) {
					type = Consts.RockType.WATER;
				}
				break;
			}
		case Consts.RockCategory.UNIQUE:
			{
				Consts.RockType[] UNIQUE_TYPES = {
					Consts.RockType.SPECIAL,
					Consts.RockType.MIRACLE,
					Consts.RockType.ALCHEMIST
				};
				total = 0;
				int[] hits = new int[UNIQUE_TYPES.Length];
				for (int m = 0; m < UNIQUE_TYPES.Length; m ++) {
					hits[m] = RockTypeIncidence (UNIQUE_TYPES[m]);
					total += hits[m];
					if (m > 0) {
						hits[m] += hits[m - 1];
					}
				}
				type = Consts.RockType.EMPTY;
				per = Utility.Random0ToN (total);
				for (int n = 0; n < hits.Length; n ++) {
					if (per < hits[n]) {
						type = UNIQUE_TYPES[n];
						break;
					}
				}
				// With all three unique weights at zero, nothing is chosen and AddRock replaces
				// the rock with JEWEL/ORE.
				if (type == Consts.RockType.EMPTY) {
					typeFound = false;
				}
				break;
			}
		case Consts.RockCategory.OTHER:
			{
				Consts.RockType[] OTHER_TYPES = {
					Consts.RockType.DROP,
					Consts.RockType.REVERSE,
					Consts.RockType.ANTIGRAV,
					Consts.RockType.PANIC,
					Consts.RockType.INK,
					Consts.RockType.GYRATE
				};
				total = 0;
				int[] hits = new int[OTHER_TYPES.Length];
				for (int i = 0; i < OTHER_TYPES.Length; i ++) {
					hits[i] = RockTypeIncidence (OTHER_TYPES[i]);
					total += hits[i];
					if (i > 0) {
						hits[i] += hits[i - 1];
					}
				}
				per = Utility.Random0ToN (total);
				for (int j = 0; j < hits.Length; j ++) {
					if (j == hits.Length - 1) {
						if (per < hits[j]) {
							type = OTHER_TYPES[j];
						}
						else {
							type = OTHER_TYPES[0];
						}
					}
					else {
						if (per < hits[j]) {
							type = OTHER_TYPES[j];
							break;
						}
					}
				}
				// Once a rotation type has been placed, addsRotationRock changes later weights:
				// only DROP and INK keep a nonzero weight, and OTHER stays allowed only through
				// spawnQuavolixOTHER_N.
				if (IsRotationQuavolix (type) && total > 0) {
					addsRotationRock = true;
				}
				break;
			}
		}
		return type;
	}

	/// <summary>
	/// Returns the draw weight for a category at the current depthLV. The weight is zeroed when the
	/// mission forbids that category and is then adjusted by enchants. Outcomes of earlier draws
	/// also matter, through addsSpecialRock and addsRotationRock.
	/// </summary>
	int RockCategoryIncidence (Consts.RockCategory category) {
		if (RockFixMission (category)) {
			return 0;
		}
		MissionStageData targetMission = getMission ();
		int num = 0;
		switch (category) {
		case Consts.RockCategory.DEATH:
			num = incidences[depthLV].get (category);
			if (!targetMission.spawnQuavolixDEATH) {
				num = 0;
			}
			// With the DEATH encounter enchant, outside the tutorial and outside normal mode, the
			// weight is forced to 100. DEBUG_BURST is checked afterwards and wins over this.
			if (CheckEnchant (Consts.EnchantType.DEATH, Consts.ExtraType.ENCOUNTER) && !showsTutorial && !IsGameModeNormal ()) {
				num = 100;
			}
			if (Define.DEBUG_BURST) {
				num = 0;
			}
			break;
		case Consts.RockCategory.UNIQUE:
			num = incidences[depthLV].get (category);
			if (!targetMission.spawnQuavolixUNIQUE) {
				num = 0;
			}
			// UNIQUE is blocked while a special rock has already been added, the burst meter is
			// full, or usesSpecialRock is set.
			if (addsSpecialRock || burst.IsFullMeter || usesSpecialRock) {
				num = 0;
			}
			if (!showsTutorial) {
				// Both multipliers can apply, each rounded. For example, 20 × 0.7 = 14, then 14 ×
				// 1.1 = 15.4, which rounds to 15.
				if (!IsGameModeNormal () && CheckEnchant (Consts.EnchantType.RAREGEM, Consts.ExtraType.ENCOUNTER)) {
					num = Mathf.RoundToInt (num * 0.7f);
				}
				if (CheckEnchant (Consts.EnchantType.BURST, Consts.ExtraType.ENCOUNTER) || CheckEnchant (Consts.EnchantType.MIRACLE, Consts.ExtraType.ENCOUNTER) || CheckEnchant (Consts.EnchantType.ALCHEMIST, Consts.ExtraType.ENCOUNTER)) {
					num = Mathf.RoundToInt (num * 1.1f);
				}
			}
			break;
		case Consts.RockCategory.OTHER:
			num = incidences[depthLV].get (category);
			// OTHER stays available if normal OTHER spawns are allowed, or if rotation spawns are
			// allowed and no rotation rock has been placed yet.
			if (!targetMission.spawnQuavolixOTHER_N && !(targetMission.spawnQuavolixOTHER_R && !addsRotationRock)) {
				num = 0;
			}
			break;
		case Consts.RockCategory.JEWEL:
			num = incidences[depthLV].get (category);
			if (!targetMission.spawnQuavolixJEWEL) {
				num = 0;
			}
			break;
		}
		return num;
	}

	/// <summary>
	/// Returns the draw weight for a rock type. The weight comes from the incidence table or the
	/// mission flags, and enchant adjustments are applied last when not in the tutorial.
	/// </summary>
	int RockTypeIncidence (Consts.RockType type) {
		MissionStageData targetMission = getMission ();
		int num = 0;
		int[] hits = null;
		int i;
		switch (type) {
		case Consts.RockType.WATER:
			// WATER and UNBREAK weigh 1 or 0 depending on mission flags. The DEATH encounter
			// enchant raises WATER to 100 against UNBREAK's 1, so almost all death rocks become
			// WATER.
			num = (targetMission.spawnDEATH ? 1 : 0);
			if (CheckEnchant (Consts.EnchantType.DEATH, Consts.ExtraType.ENCOUNTER) && !showsTutorial && !IsGameModeNormal ()) {
				num = 100;
			}
			break;
		case Consts.RockType.UNBREAK:
			num = (targetMission.spawnUNBREAK ? 1 : 0);
			if (CheckEnchant (Consts.EnchantType.DEATH, Consts.ExtraType.ENCOUNTER) && !showsTutorial && !IsGameModeNormal ()) {
				num = 1;
			}
			break;
		case Consts.RockType.ORE:
			num = incidences[depthLV].get (type);
			break;
		case Consts.RockType.GEM:
			num = incidences[depthLV].get (type);
			break;
		case Consts.RockType.FASTCHARGER:
			num = incidences[depthLV].get (type);
			if (!targetMission.spawnFASTCHARGER) {
				num = 0;
			}
			break;
		case Consts.RockType.RUBY:
			num = incidences[depthLV].get (type);
			if (!targetMission.spawnRUBY) {
				num = 0;
			}
			break;
		case Consts.RockType.EMERALD:
			num = incidences[depthLV].get (type);
			if (!targetMission.spawnEMERALD) {
				num = 0;
			}
			break;
		case Consts.RockType.SAPPHIRE:
			num = incidences[depthLV].get (type);
			if (!targetMission.spawnSAPPHIRE) {
				num = 0;
			}
			break;
		case Consts.RockType.ORICHALCUM:
			num = incidences[depthLV].get (type);
			if (!targetMission.spawnORICHALCUM) {
				num = 0;
			}
			break;
		case Consts.RockType.SPECIAL:
		case Consts.RockType.MIRACLE:
		case Consts.RockType.ALCHEMIST:
			hits = new int[3];
			for (i = 0; i < hits.Length; i ++) {
				hits[i] = 0;
			}
			// Splits 100 between SPECIAL, MIRACLE and ALCHEMIST according to which of the three
			// spawn flags are set. For example, BURST plus ALCHEMIST without MIRACLE gives
			// 70/0/30. If none are set, all three get 0.
			if (targetMission.spawnBURST && targetMission.spawnMIRACLE && targetMission.spawnALCHEMIST) {
				hits[0] = 50;
				hits[1] = 20;
				hits[2] = 30;
			}
			else if (targetMission.spawnBURST && !targetMission.spawnMIRACLE && targetMission.spawnALCHEMIST) {
				hits[0] = 70;
				hits[1] = 0;
				hits[2] = 30;
			}
			else if (targetMission.spawnBURST && targetMission.spawnMIRACLE && !targetMission.spawnALCHEMIST) {
				hits[0] = 80;
				hits[1] = 20;
				hits[2] = 0;
			}
			else if (targetMission.spawnBURST && !targetMission.spawnMIRACLE && !targetMission.spawnALCHEMIST) {
				hits[0] = 100;
				hits[1] = 0;
				hits[2] = 0;
			}
			else if (!targetMission.spawnBURST && targetMission.spawnMIRACLE && targetMission.spawnALCHEMIST) {
				hits[0] = 0;
				hits[1] = 40;
				hits[2] = 60;
			}
			else if (!targetMission.spawnBURST && targetMission.spawnMIRACLE && !targetMission.spawnALCHEMIST) {
				hits[0] = 0;
				hits[1] = 100;
				hits[2] = 0;
			}
			else if (!targetMission.spawnBURST && !targetMission.spawnMIRACLE && targetMission.spawnALCHEMIST) {
				hits[0] = 0;
				hits[1] = 0;
				hits[2] = 100;
			}
			else {
				hits[0] = 0;
				hits[1] = 0;
				hits[2] = 0;
			}
			num = 0;
			// Maps SPECIAL to 0, MIRACLE to 1 and ALCHEMIST to 2 in the hits table.
			int index = (type != Consts.RockType.SPECIAL) ? ((type != Consts.RockType.MIRACLE) ? ((type != Consts.RockType.ALCHEMIST) ? -1 : 2) : 1) : 0;
			if (index > -1) {
				num = hits[index];
			}
			break;
		case Consts.RockType.DROP:
		case Consts.RockType.REVERSE:
		case Consts.RockType.ANTIGRAV:
		case Consts.RockType.GYRATE:
		case Consts.RockType.PANIC:
		case Consts.RockType.INK:
			{
				// spawnRotation says whether this type may spawn, and spawnRotations holds the
				// flags of the other five types in this group.
				bool spawnRotation = false;
				bool[] spawnRotations = new bool[5];
				for (i = 0; i < spawnRotations.Length; i ++) {
					spawnRotations[i] = false;
				}
				switch (type) {
				case Consts.RockType.DROP:
					// Once addsRotationRock is set, the other flags stay false, so DROP and INK
					// each weigh 100 when allowed, while REVERSE, ANTIGRAV, PANIC and GYRATE weigh
					// 0.
					if (addsRotationRock) {
						spawnRotation = targetMission.spawnDROP;
					}
					else {
						spawnRotation = targetMission.spawnDROP;
						spawnRotations[0] = targetMission.spawnREVERSE;
						spawnRotations[1] = targetMission.spawnANTIGRAV;
						spawnRotations[2] = targetMission.spawnGYRATE;
						spawnRotations[3] = targetMission.spawnPANIC;
						spawnRotations[4] = targetMission.spawnINK;
					}
					break;
				case Consts.RockType.REVERSE:
					if (addsRotationRock) {
						spawnRotation = false;
					}
					else {
						spawnRotation = targetMission.spawnREVERSE;
						spawnRotations[0] = targetMission.spawnDROP;
						spawnRotations[1] = targetMission.spawnANTIGRAV;
						spawnRotations[2] = targetMission.spawnGYRATE;
						spawnRotations[3] = targetMission.spawnPANIC;
						spawnRotations[4] = targetMission.spawnINK;
					}
					break;
				case Consts.RockType.ANTIGRAV:
					if (addsRotationRock) {
						spawnRotation = false;
					}
					else {
						spawnRotation = targetMission.spawnANTIGRAV;
						spawnRotations[0] = targetMission.spawnDROP;
						spawnRotations[1] = targetMission.spawnREVERSE;
						spawnRotations[2] = targetMission.spawnGYRATE;
						spawnRotations[3] = targetMission.spawnPANIC;
						spawnRotations[4] = targetMission.spawnINK;
					}
					break;
				case Consts.RockType.PANIC:
					if (addsRotationRock) {
						spawnRotation = false;
					}
					else {
						spawnRotation = targetMission.spawnPANIC;
						spawnRotations[0] = targetMission.spawnDROP;
						spawnRotations[1] = targetMission.spawnREVERSE;
						spawnRotations[2] = targetMission.spawnANTIGRAV;
						spawnRotations[3] = targetMission.spawnGYRATE;
						spawnRotations[4] = targetMission.spawnINK;
					}
					break;
				case Consts.RockType.INK:
					if (addsRotationRock) {
						spawnRotation = targetMission.spawnINK;
					}
					else {
						spawnRotation = targetMission.spawnINK;
						spawnRotations[0] = targetMission.spawnDROP;
						spawnRotations[1] = targetMission.spawnREVERSE;
						spawnRotations[2] = targetMission.spawnANTIGRAV;
						spawnRotations[3] = targetMission.spawnPANIC;
						spawnRotations[4] = targetMission.spawnGYRATE;
					}
					break;
				case Consts.RockType.GYRATE:
					if (addsRotationRock) {
						spawnRotation = false;
					}
					else {
						spawnRotation = targetMission.spawnGYRATE;
						spawnRotations[0] = targetMission.spawnDROP;
						spawnRotations[1] = targetMission.spawnREVERSE;
						spawnRotations[2] = targetMission.spawnANTIGRAV;
						spawnRotations[3] = targetMission.spawnPANIC;
						spawnRotations[4] = targetMission.spawnINK;
					}
					break;
				}
				num = 0;
				// Each allowed type gets an equal share of 100, divided by itself plus the other
				// allowed types. For example, with DROP, REVERSE and INK allowed, each gets 100 /
				// 3 = 33.
				if (spawnRotation) {
					int count = 1;
					for (int j = 0; j < spawnRotations.Length; j ++) {
						if (spawnRotations[j]) {
							count ++;
						}
					}
					if (count > 0) {
						num = 100 / count;
					}
				}
				break;
			}
		}
		if (!showsTutorial) {
			// In non-normal mode with the RAREGEM encounter enchant, a nonzero ORICHALCUM weight
			// is multiplied by 10 and a nonzero UNBREAK weight becomes 1.
			if (!IsGameModeNormal () && num > 0 && CheckEnchant (Consts.EnchantType.RAREGEM, Consts.ExtraType.ENCOUNTER)) {
				if (type == Consts.RockType.ORICHALCUM) {
					num *= 10;
				}
				if (type == Consts.RockType.UNBREAK) {
					num = 1;
				}
			}
			else {
				// The first active gem encounter enchant is chosen, in the order SAPPHIRE,
				// EMERALD, RUBY, DIAMOND.
				Consts.RockType jewelBONUS = Consts.RockType.EMPTY;
				if (CheckEnchant (Consts.EnchantType.SAPPHIRE, Consts.ExtraType.ENCOUNTER)) {
					jewelBONUS = Consts.RockType.SAPPHIRE;
				}
				else if (CheckEnchant (Consts.EnchantType.EMERALD, Consts.ExtraType.ENCOUNTER)) {
					jewelBONUS = Consts.RockType.EMERALD;
				}
				else if (CheckEnchant (Consts.EnchantType.RUBY, Consts.ExtraType.ENCOUNTER)) {
					jewelBONUS = Consts.RockType.RUBY;
				}
				else if (CheckEnchant (Consts.EnchantType.DIAMOND, Consts.ExtraType.ENCOUNTER)) {
					jewelBONUS = Consts.RockType.DIAMOND;
				}
				// Types whose enum value is below the chosen bonus gem (except GEM) are scaled by
				// 0.7, and the bonus gem itself by 4.6666. For example, 15 becomes 70. The
				// comparison uses the enum's numeric order.
				if (type != Consts.RockType.GEM && type < jewelBONUS) {
					num = Mathf.RoundToInt (num * 0.7f);
				}
				else if (type == jewelBONUS) {
					num = Mathf.RoundToInt (num * 4.6666f);
				}
			}
			// Applied after the multipliers. The delete enchants zero SPECIAL or MIRACLE, and the
			// ALCHEMIST encounter enchant replaces that type's weight with 2 (or 0 when the
			// mission forbids it).
			if (type == Consts.RockType.SPECIAL && CheckEnchant (Consts.EnchantType.BURST, Consts.ExtraType.DELETE)) {
				num = 0;
			}
			else if (type == Consts.RockType.MIRACLE && CheckEnchant (Consts.EnchantType.MIRACLE, Consts.ExtraType.DELETE)) {
				num = 0;
			}
			else if (type == Consts.RockType.ALCHEMIST && CheckEnchant (Consts.EnchantType.ALCHEMIST, Consts.ExtraType.ENCOUNTER)) {
				num = (targetMission.spawnALCHEMIST ? 2 : 0);
			}
		}
		return num;
	}

	/// <summary>
	/// Returns the hardness level for a new rock. It is 0 for the opening rows, for non-JEWEL
	/// categories, for ORE, and when the mission disallows hard rocks. FASTCHARGER uses its own
	/// level range.
	/// </summary>
	int GetHardLV (int x, int y, Consts.RockCategory category, Consts.RockType type) {
		if (rockCounter < 5 + Define.ROCK_MAX_Y_OFFSET) {
			return 0;
		}
		if (category != Consts.RockCategory.JEWEL || type == Consts.RockType.ORE) {
			return 0;
		}
		MissionStageData targetMission = getMission ();
		if (!targetMission.spawnHARD) {
			return 0;
		}
		int num = 0;
		int lvmin = 0;
		int lvmax = 0;
		if (type == Consts.RockType.FASTCHARGER) {
			lvmin = currentMission.chargerlvmin;
			lvmax = currentMission.chargerlvmax;
		}
		else {
			lvmin = currentMission.lvmin;
			lvmax = currentMission.lvmax;
		}
		// After the draw, any value above lvmin is reset to lvmin when RandomPer returns below 60,
		// so results lean toward the minimum.
		num = Utility.RandomRange (lvmin, lvmax);
		if (lvmin < num) {
			int per = Utility.RandomPer ();
			if (per < 60) {
				num = lvmin;
			}
		}
		return num;
	}

	/// <summary>
	/// Decides at random whether a rock carries treasure. It never does in the opening rows, for
	/// OTHER/UNIQUE rocks, or for ORE, FASTCHARGER, MEGABATTERY and UNBREAK.
	/// </summary>
	bool CheckTreasure (int x, int y, Consts.RockCategory category, Consts.RockType type) {
		if (rockCounter < 5 + Define.ROCK_MAX_Y_OFFSET) {
			return false;
		}
		if (category == Consts.RockCategory.OTHER || category == Consts.RockCategory.UNIQUE || type == Consts.RockType.ORE || type == Consts.RockType.FASTCHARGER || type == Consts.RockType.MEGABATTERY || type == Consts.RockType.UNBREAK) {
			return false;
		}
		MissionStageData targetMission = getMission ();
		if (!targetMission.spawnTREASURE) {
			return false;
		}
		double magRATE;
		// The TREASURE encounter enchant raises the thresholds by half: WATER death rocks go from
		// 30 to 45, and other rocks from 20 to 30.
		if (CheckEnchant (Consts.EnchantType.TREASURE, Consts.ExtraType.ENCOUNTER)) {
			magRATE = 1.5;
		}
		else {
			magRATE = 1;
		}
		int per;
		if (category == Consts.RockCategory.DEATH && type == Consts.RockType.WATER) {
			per = Utility.RandomPer ();
			return per < 30 * magRATE;
		}
		per = Utility.RandomPer ();
		return per < 20 * magRATE;
	}

	bool RockFixMission (Consts.RockCategory category) {
		if (gamemode != Consts.GameMode.NORMAL) {
			return false;
		}
		return false;
	}

	/// <summary>
	/// Finds the fixed-rock entry for column x at absolute row mineY in the current mission (lv =
	/// missionNo + 1). The first match in rockfixes wins. Rows below 4, and row 4 in column 0,
	/// never match.
	/// </summary>
	RockFix CheckRockFix (int x, int mineY) {
		if (mineY < 4 || (x == 0 && mineY < 5)) {
			return new RockFix (0);
		}
		foreach (RockFix rockfix in rockfixes) {
			if (rockfix.lv == missionNo + 1 && rockfix.x == x) {
				int targetY = rockfix.y;
				int count = rockfix.count;
				// A repeating entry matches every row congruent to its y modulo count. For
				// example, y = 6 and count = 4 match row 10, since 6 % 4 = 10 % 4 = 2.
				if (mineY > 3 && rockfix.isREPEAT) {
					int targetMod = targetY % count;
					int mineMod = mineY % count;
					if (targetMod == mineMod) {
						return rockfix;
					}
				}
				if (targetY == mineY) {
					return rockfix;
				}
			}
		}
		return new RockFix (0);
	}

	/// <summary>
	/// True only for SPECIAL and MIRACLE.
	/// </summary>
	bool IsBurstQuavolix (Consts.RockType type) {
		bool isBurst = false;
		switch (type) {
		case Consts.RockType.SPECIAL:
		case Consts.RockType.MIRACLE:
			isBurst = true;
			break;
		}
		return isBurst;
	}

	/// <summary>
	/// True for REVERSE, ANTIGRAV, GYRATE and PANIC, the types whose weights drop to 0 once
	/// addsRotationRock is set. DROP and INK are excluded.
	/// </summary>
	bool IsRotationQuavolix (Consts.RockType type) {
		bool isRotation = false;
		switch (type) {
		case Consts.RockType.REVERSE:
		case Consts.RockType.ANTIGRAV:
		case Consts.RockType.GYRATE:
		case Consts.RockType.PANIC:
			isRotation = true;
			break;
		}
		return isRotation;
	}

	/// <summary>
	/// With the Pandora one-time item selected, every gem type and every WATER death rock is made
	/// treasure.
	/// </summary>
	bool CheckPandoraBox (Consts.RockCategory category, Consts.RockType type) {
		if (!onetimeItems[OnetimeItem.PANDRA].IsSelected ()) {
			return false;
		}
		if (Utility.IsGem (type)) {
			return true;
		}
		if (category == Consts.RockCategory.DEATH && type == Consts.RockType.WATER) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Walks unlock types 0 to 19 in order and returns the last one reached before the first locked
	/// type. If types 0, 1 and 2 are unlocked and type 3 is locked, the result is type 2. If type 0
	/// is locked, the result is EMPTY.
	/// </summary>
	Consts.UnlockType GetUnlockMap () {
		Consts.UnlockType target = Consts.UnlockType.EMPTY;
		for (int i = 0; i < 20; i ++) {
			Consts.UnlockType lockType = (Consts.UnlockType)i;
			if (!IsUnlock (lockType)) {
				return target;
			}
			target = lockType;
		}
		return target;
	}

	bool IsUnlock (Consts.UnlockType type) {
		int index = (int)type;
		// Indexes beyond UNLOCK_LV count as locked, which also ends the walk in GetUnlockMap.
		if (index < Define.UNLOCK_LV.Length) {
			int lv = Define.UNLOCK_LV[index];
			return IsUnlock (lv);
		}
		return false;
	}

	bool IsUnlock (int lv) {
		// A required level of 0 or less is unlocked without reading storage. Otherwise the stored
		// clear-stage count must reach the level.
		if (lv <= 0) {
			return true;
		}
		int num = storage.LoadClearStage ();
		return num >= lv;
	}

	void CreateConfetti () {
		// Created at most once. Later calls return while confetti is set.
		if (confetti != null) {
			return;
		}
		GameObject gameObject = BreakEffect.Instantiate (confettiView, true);
		confetti = gameObject.GetComponentInChildren<BreakEffect> ();
	}

	void UpdateNums () {
		// The counter alternates between 1 and 0, so the displays are refreshed on every other
		// call: odd calls update, even calls reset and return.
		countUpdateNums ++;
		if (countUpdateNums % 2 == 0) {
			countUpdateNums = 0;
			return;
		}
		// Each block updates a number display only if it is active, then repositions it.
		int n = (int)Consts.NumCategory.DOLLAR;
		if (Utility.IsActiveNums (nums[n])) {
			long finalScore = GetFinalScore ();
			Utility.UpdateNumsDigitS (ref nums[n], finalScore, Define.NUM_MAX_DIGIT_MAIN[n], 1, Consts.NumColor.WHITE);
			Utility.UpdateNumsPosition (ref nums[n], ref numsViews[n], false, 0, -2);
		}
		n = 19;
		if (Utility.IsActiveNums (nums[n])) {
			int depthINT = GetDepthINT ();
			Utility.UpdateNumsDigitS (ref nums[n], depthINT, Define.NUM_MAX_DIGIT_MAIN[n], -1, Consts.NumColor.WHITE);
			Utility.UpdateNumsPosition (ref nums[n], ref numsViews[n], false, 0, -2);
		}
		n = 20;
		if (Utility.IsActiveNums (nums[n])) {
			int depthDEC = GetDepthDEC ();
			Utility.UpdateNumsDigitS (ref nums[n], depthDEC, Define.NUM_MAX_DIGIT_MAIN[n], 1, Consts.NumColor.WHITE);
			Utility.UpdateNumsPosition (ref nums[n], ref numsViews[n], false, 0, -2);
		}
		n = (int)Consts.NumCategory.BATTERY_COUNT;
		if (Utility.IsActiveNums (nums[n])) {
			int count = battery.count;
			Utility.UpdateNumsDigitS (ref nums[n], count, Define.NUM_MAX_DIGIT_MAIN[n], 1, Consts.NumColor.WHITE);
			Utility.UpdateNumsPosition (ref nums[n], ref numsViews[n], false, 0, -2);
		}
		n = (int)Consts.NumCategory.BATTERY_MAXCOUNT;
		if (Utility.IsActiveNums (nums[n])) {
			int max = (int)GetBatteryMax ();
			Utility.UpdateNumsDigitS (ref nums[n], max, Define.NUM_MAX_DIGIT_MAIN[n], 1, Consts.NumColor.WHITE);
			Utility.UpdateNumsPosition (ref nums[n], ref numsViews[n], false, 0, -2);
		}
		n = (int)Consts.NumCategory.MISSION_NUMBER;
		if (Utility.IsActiveNums (nums[n])) {
			// Shows the remaining mission count, max minus count.
			int remain = gaugeMission.max - gaugeMission.count;
			Utility.UpdateNumsDigitM (ref nums[n], remain, Define.NUM_MAX_DIGIT_MAIN[n], -1, Consts.NumColor.WHITE);
			Utility.UpdateNumsPosition (ref nums[n], ref numsViews[n], true, 0, -1);
		}
		n = 24;
		if (Utility.IsActiveNums (nums[n])) {
			bool isModeNormal = IsGameModeNormal ();
			// Shows the stored best score: the endless-level score outside normal mode, the
			// mission score in normal mode.
			long score = (!isModeNormal) ? storageM.LoadScoreE (endlessLV) : storageM.LoadScoreN (missionNo);
			Utility.UpdateNumsDigitL (ref nums[n], score, Define.NUM_MAX_DIGIT_MAIN[n], -1, Consts.NumColor.WHITE);
			Utility.UpdateNumsPosition (ref nums[n], ref numsViews[n], false, 0, -1);
		}
		Consts.NumColor[] GEM_COLOR = {
			Consts.NumColor.WHITE,
			Consts.NumColor.WHITE,
			Consts.NumColor.WHITE,
			Consts.NumColor.YELLOW
		};
		int[] GEM_NUMS = {
			(int)Consts.NumCategory.GEM_A,
			(int)Consts.NumCategory.GEM_B,
			(int)Consts.NumCategory.GEM_C,
			(int)Consts.NumCategory.GEM_H
		};
		int[] countGEMS = {
			countRUBY,
			countEMERALD,
			countSAPPHIRE,
			countORICHALCUM
		};
		int[] GEM_NUM_MAX = {
			Define.NGEM_MAX,
			Define.NGEM_MAX,
			Define.NGEM_MAX,
			Define.PGEM_MAX
		};
		for (int j = 0; j < GEM_NUMS.Length; j ++) {
			n = GEM_NUMS[j];
			if (Utility.IsActiveNums (nums[n])) {
				// n - 3 + 2 + 1 equals n, so the gem's RockType is the one whose numeric value
				// matches the display index.
				Consts.RockType type = (Consts.RockType)(n - 3 + 2 + 1);
				// Adds this run's count to the stored total and caps the result at the display
				// maximum. Orichalcum uses PGEM_MAX and is drawn in yellow.
				int gemCount = storage.LoadGem (type) + countGEMS[j];
				if (gemCount > GEM_NUM_MAX[j]) {
					gemCount = GEM_NUM_MAX[j];
				}
				Utility.UpdateNumsDigitXS (ref nums[n], gemCount, Define.NUM_MAX_DIGIT_MAIN[n], 1, GEM_COLOR[j]);
				Utility.UpdateNumsPosition (ref nums[n], ref numsViews[n], false, 0, -2);
			}
		}
		n = (int)Consts.NumCategory.STATUS_POWER;
		if (Utility.IsActiveNums (nums[n])) {
			int power = GetPower (false);
			Utility.UpdateNumsDigitXS (ref nums[n], power, Define.NUM_MAX_DIGIT_MAIN[n], 1, Consts.NumColor.WHITE);
			Utility.UpdateNumsPosition (ref nums[n], ref numsViews[n], false, 0, -2);
		}
		n = (int)Consts.NumCategory.STATUS_BATTERY;
		if (Utility.IsActiveNums (nums[n])) {
			int max = (int)GetBatteryMax ();
			Utility.UpdateNumsDigitXS (ref nums[n], max, Define.NUM_MAX_DIGIT_MAIN[n], 1, Consts.NumColor.WHITE);
			Utility.UpdateNumsPosition (ref nums[n], ref numsViews[n], false, 0, -2);
		}
		n = (int)Consts.NumCategory.STATUS_ALCHEMY;
		if (Utility.IsActiveNums (nums[n])) {
			int alchemy = GetAlchemy (false, false, false, false, -1);
			Utility.UpdateNumsDigitXS (ref nums[n], alchemy, Define.NUM_MAX_DIGIT_MAIN[n], 1, Consts.NumColor.WHITE);
			Utility.UpdateNumsPosition (ref nums[n], ref numsViews[n], false, 0, -2);
		}
		n = 21;
		if (Utility.IsActiveNums (nums[n])) {
			Utility.UpdateNumsDigitS (ref nums[n], tradeMag, Define.NUM_MAX_DIGIT_MAIN[n], -1, Consts.NumColor.WHITE);
			// The first digit of the trade multiplier is given the SetSTimes treatment before
			// positioning.
			nums[n][0].SetSTimes ();
			Utility.UpdateNumsPosition (ref nums[n], ref numsViews[n], false, 0, -2);
		}
	}
}
