/*
 * Holds one mission's definition and keeps its progress and claimed flag in prefs under keys built
 * from mainID, which the static helpers taking an id also read. GetCurrentProcess loads progress
 * into the cached currentProcess, and IsComplete and UpdateProcess both call it. The ratio and
 * text getters read only that cache, so one of those calls must run first. Completion and claiming
 * are reported as Firebase "mission" events, and GetDescription builds the display sentence from
 * conditionType, conditionIndex and require.
 */
using System;
using UnityEngine;
using Firebase.Analytics;

[Serializable]
public class MissionData {
	public int mainID;
	public double require;
	public double number;
	public DALVEREX_BaseGameData.TypeReward rewardType;

	/// <summary>
	/// Usually -1 for any target or a mine number counted from 1; for some types it holds a room
	/// index, skill index, level or count instead.
	/// </summary>
	public int conditionIndex;
	public DALVEREX_BaseGameData.ConditionType conditionType;

	public DALVEREX_BaseGameData.MissionType misionType;

	/// <summary>
	/// This cache is filled by GetCurrentProcess and UpdateProcess and starts at 0.
	/// </summary>
	private double currentProcess;

	public double GetCurrentProcess() {
		string strValue = Constant.GetStringPref ("mission_process_" + mainID, "0");
		currentProcess = System.Convert.ToDouble (strValue);
		return currentProcess;
	}

	public bool IsClaim() {
		return Constant.GetBoolPref("isClaim_" + mainID, false);
	}

	/// <summary>
	/// The static forms read the same pref keys by id without needing an instance.
	/// </summary>
	public static bool IsClaim(int id) {
		return Constant.GetBoolPref("isClaim_" + id, false);
	}

	public static double GetProcess(int id) {
		string strValue = Constant.GetStringPref ("mission_process_" + id, "0");
		return System.Convert.ToDouble (strValue);
	}

	public static void SetProcess(int id, double process) {
		Constant.SetStringPref ("mission_process_" + id, process.ToString ());
	}

	/// <summary>
	/// Does not check IsComplete or IsClaim; it only sets the flag and logs the event. Daily
	/// missions also set the "mission" user property to this id.
	/// </summary>
	public void Claim() {
		Constant.SetBoolPref ("isClaim_" + mainID, true); //log event firebase
		Parameter[] paramennt = { new Parameter ("id", 
			mainID.ToString ()), new Parameter ("action", "claim") };
		Constant.LogFirebaseEvent("mission", paramennt);

		if (misionType == DALVEREX_BaseGameData.MissionType.DAILY_MISSION) {
			Constant.LogUserProperty ("mission", mainID.ToString ()); //log user property
		}
	}

	public bool IsComplete() {
		// For FIGHT_BOSS and UNLOCK_ROOM, require holds a mine selector (as used in
		// GetDescription), so reaching 1 counts as done.
		if (conditionType == DALVEREX_BaseGameData.ConditionType.FIGHT_BOSS 
			|| conditionType == DALVEREX_BaseGameData.ConditionType.UNLOCK_ROOM) {
			return GetCurrentProcess () >= 1;
		}
		return GetCurrentProcess () >= require;
	}

	/// <summary>
	/// Overwrites rather than adds, and only while the mission is incomplete: with require 100 and
	/// 80 stored, passing 120 saves 120 and logs "complete" once; later calls change nothing.
	/// </summary>
	public void UpdateProcess(double newProcess) {
		bool isCompleteOld = IsComplete ();
		if (!isCompleteOld) {
			currentProcess = newProcess;
			Constant.SetStringPref ("mission_process_" + mainID, currentProcess.ToString ());
			bool isCompleteNew = IsComplete ();
			if (isCompleteNew) { //log event firebase
				Parameter[] paramennt = { new Parameter ("id", 
					mainID.ToString ()), new Parameter ("action", "complete") };
				Constant.LogFirebaseEvent("mission", paramennt);
			}
		}
	}

	/// <summary>
	/// Fraction of require taken from the cached value and clamped to 0..1, so 50 of 200 gives
	/// 0.25. Unlike the static GetProcess(int), this is not the raw count.
	/// </summary>
	public float GetProcess() {
		float process = (float)(currentProcess / require);
		process = Mathf.Clamp (process, 0f, 1f);
		return process;
	}

	public string GetTextProcess() {
		string finalText = string.Empty;
		switch (conditionType)
		{
		case DALVEREX_BaseGameData.ConditionType.COIN_VELOCITY:
		case DALVEREX_BaseGameData.ConditionType.COLLECT_MINE_COIN:
		case DALVEREX_BaseGameData.ConditionType.COLLECT_HAPPY_COIN:
			finalText = Constant.ToDoubleString (currentProcess) + "/" + Constant.ToDoubleString (require);
			break;
		// FIGHT_BOSS uses require as the mine, so the target is shown as 1.
		case DALVEREX_BaseGameData.ConditionType.FIGHT_BOSS:
			finalText = currentProcess.ToString ("N0") + "/1";
			break;
		default:
			// N0 prints whole numbers with group separators.
			finalText = currentProcess.ToString ("N0") + "/" + require.ToString ("N0");
			break;
		}
		return finalText;
	}

	public string GetDescription() {
		string description = string.Empty;
		string target = string.Empty;
		switch (conditionType)
		{
		case DALVEREX_BaseGameData.ConditionType.ACTIVE_BOOST:
			// Mine titles are indexed from 0 while conditionIndex counts mines from 1, so a value
			// of 2 picks mineTitle[1].
			description = string.Format(Constant.ACTIVE_BOOST_des, Constant.mineTitle[conditionIndex - 1], require);
			break;
		case DALVEREX_BaseGameData.ConditionType.ACTIVE_BOOST_GUARDIAN:
			if (conditionIndex == -1) {
				target = "any cell";
			} else {
				target = Constant.mineTitle[conditionIndex - 1];
			}
			description = string.Format(Constant.ACTIVE_BOOST_GUARDIAN_des, target, require);
			break;
		case DALVEREX_BaseGameData.ConditionType.BUILD_CITY:
			description = string.Format(Constant.BUILD_CITY_des, require);
			break;
		case DALVEREX_BaseGameData.ConditionType.BUILD_HOUSE:
			if (conditionIndex == -1) {
				target = "any";
			} else {
				target = ResetSkillItem.GetSkillName(conditionIndex);
			}
			description = string.Format(Constant.BUILD_HOUSE_des, target, require);
			break;
		case DALVEREX_BaseGameData.ConditionType.COIN_VELOCITY:
			if (conditionIndex == -1) {
				target = "Total mines";
			} else {
				target = Constant.mineTitle[conditionIndex - 1];
			}
			description = string.Format(Constant.COIN_VELOCITY_des, target, Constant.ToDoubleString(require));
			break;
		case DALVEREX_BaseGameData.ConditionType.COLLECT_HAPPY_COIN:
			if (conditionIndex == -1) {
				target = "any mines";
			} else {
				target = Constant.mineTitle[conditionIndex - 1];
			}
			description = string.Format(Constant.COLLECT_HAPPY_COIN_des, target, Constant.ToDoubleString(require));
			break;
		case DALVEREX_BaseGameData.ConditionType.COLLECT_MINE_COIN:
			if (conditionIndex == -1) {
				target = "Total mines";
			} else {
				target = Constant.mineTitle[conditionIndex - 1];
			}
			description = string.Format(Constant.COLLECT_MINE_COIN_des, target, Constant.ToDoubleString(require));
			break;
		case DALVEREX_BaseGameData.ConditionType.EQUIP_GUARDIAN:
			if (conditionIndex == -1) {
				target = "any mines";
			} else {
				target = Constant.mineTitle[conditionIndex - 1];
			}
			description = string.Format(Constant.EQUIP_GUARDIAN_des, target, require);
			break;
		case DALVEREX_BaseGameData.ConditionType.FEED_PRISONER:
			if (conditionIndex == -1) {
				target = "any mines";
			} else {
				target = Constant.mineTitle[conditionIndex - 1];
			}
			description = string.Format(Constant.FEED_PRISONER_des, target, require);
			break;
		case DALVEREX_BaseGameData.ConditionType.FIGHT_BOSS:
			// The roles swap here: require selects the mine, with -1 meaning any, and
			// conditionIndex is passed as the count.
			if (require == -1) {
				target = "any mines";
			} else {
				target = Constant.mineTitle[((int)require) - 1];
			}
			description = string.Format(Constant.FIGHT_BOSS_des, target, conditionIndex);
			break;
		case DALVEREX_BaseGameData.ConditionType.FIGHT_MONSTER:
			if (conditionIndex == -1) {
				target = "any";
			} else {
				target = "level " + conditionIndex;
			}
			description = string.Format(Constant.FIGHT_MONSTER_des, target);
			break;
		case DALVEREX_BaseGameData.ConditionType.GUARDIAN_LEVEL:
			// The first format argument is always 1.
			description = string.Format(Constant.GUARDIAN_LEVEL_des, 1, require);
			break;
		case DALVEREX_BaseGameData.ConditionType.HELP_GUARDIAN:
			description = string.Format(Constant.HELP_GUARDIAN_des, require);
			break;
		case DALVEREX_BaseGameData.ConditionType.KILL_MONSTER:
			if (conditionIndex == -1) {
				target = "any mines";
			} else {
				target = Constant.mineTitle[conditionIndex - 1];
			}
			// The argument order differs here: require comes first, then target.
			description = string.Format(Constant.KILL_MONSTER_des, require, target);
			break;
		case DALVEREX_BaseGameData.ConditionType.RECRUIT:
			description = string.Format(Constant.RECRUIT_des, require);
			break;
		case DALVEREX_BaseGameData.ConditionType.RESET_MINE:
			if (conditionIndex == -1) {
				target = "any mines";
			} else {
				target = Constant.mineTitle[conditionIndex - 1];
			}
			description = string.Format(Constant.RESET_MINE_des, target, require);
			break;
		case DALVEREX_BaseGameData.ConditionType.UNLOCK_BARRIER:
			if (conditionIndex == -1) {
				target = "any mines";
			} else {
				target = Constant.mineTitle[conditionIndex - 1];
			}
			// The inline format puts require before target in the text.
			description = string.Format("Remove barrier {1} in {0}", target, require);
			break;
		case DALVEREX_BaseGameData.ConditionType.UNLOCK_MINE:
			if (conditionIndex == -1) {
				target = "any mines";
			} else {
				target = Constant.mineTitle[conditionIndex - 1];
			}
			description = string.Format(Constant.UNLOCK_MINE_des, target);
			break;
		case DALVEREX_BaseGameData.ConditionType.UNLOCK_ROOM:
			if (require == -1) {
				target = "any mines";
			} else if(conditionIndex < 16) {
				target = "Gold Mine";
			} else if (conditionIndex < 32) {
				target = "Crystal Mine";
			} else {
				target = "Emerald Mine";
			}
			// The room number is the index within MAX_ROOM, shifted to count from 1.
			description = string.Format(Constant.UNLOCK_ROOM_des, target, conditionIndex % Constant.MAX_ROOM + 1);
			break;
		case DALVEREX_BaseGameData.ConditionType.UPGRADE_ROOM:
			// Always names the first mine title.
			description = string.Format(Constant.UPGRADE_ROOM_des, Constant.mineTitle[0], conditionIndex % Constant.MAX_ROOM + 1, require);
			break;
		}
		// Types without a case return the empty string.
		return description;
	}
}
