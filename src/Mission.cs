/*
 * Two parts. The static hooks are called where the game does an action; each moves the unclaimed
 * MissionData rows of its ConditionType (all groups but the main-story rows, which PopupMission
 * moves itself). conditionIndex is mostly the mine: -1 any mine, else mine number + 1 (for cells
 * the room index, for houses the skill). Counters add one (coins their amount); reached values
 * (levels, income, cell unlocks) are set. The component is the pooled "Mission" row that PopupMission
 * lists: it shows its row's progress and, once complete, claims it and hands it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Condition = DALVEREX_BaseGameData.ConditionType;

public class Mission : MonoBehaviour
{
    public Image imgProcess;
    public Text textName;
    public Text textProcess;

    MissionData data;
    PopupMission controller;

    public MissionData Data
    {
        get { return data; }
    }

    public void Init(MissionData pData, PopupMission pController)
    {
        data = pData;
        controller = pController;
        textName.text = data.GetDescription();
        ShowProcess();
    }

    void ShowProcess()
    {
        // Loads the saved progress that GetProcess and GetTextProcess show.
        data.GetCurrentProcess();
        imgProcess.fillAmount = data.GetProcess();
        textProcess.text = data.GetTextProcess();
    }

    void Update()
    {
        ShowProcess();
        if (data.IsComplete())
        {
            data.Claim();
            controller.OnMissionDone(this);
            controller.OnRemoveMission(this);
        }
    }

    #region HOOKS
    static void UpdateMissions(Condition type, Func<MissionData, bool> match, Func<MissionData, double> process)
    {
        List<MissionGroup> groups = GameManager.instance.popupMission.listGroup;
        for (int i = 0; i < groups.Count; i++)
        {
            for (int j = 0; j < groups[i].listMission.Count; j++)
            {
                MissionData m = groups[i].listMission[j];
                if (m.conditionType == type && m.misionType != DALVEREX_BaseGameData.MissionType.MAIN_STORY && !m.IsClaim() && match(m))
                {
                    m.UpdateProcess(process(m));
                }
            }
        }
    }

    static bool IsMine(MissionData m, int mine)
    {
        return m.conditionIndex == -1 || m.conditionIndex == mine + 1;
    }

    static void Count(Condition type, int mine, double value = 1)
    {
        UpdateMissions(type, m => IsMine(m, mine), m => m.GetCurrentProcess() + value);
    }

    static List<ManagerData> Guardians()
    {
        return GameData.GetInstance().listManagerData.listManager;
    }

    public static void UpgradeRoom(int room, int level)
    {
        UpdateMissions(Condition.UPGRADE_ROOM, m => m.conditionIndex == room, m => level);
    }

    public static void UnlockRoom(int room)
    {
        // require -1: that cell number in any mine.
        UpdateMissions(Condition.UNLOCK_ROOM, m => m.require == -1 ? m.conditionIndex % Constant.MAX_ROOM == room % Constant.MAX_ROOM : m.conditionIndex == room, m => 1);
    }

    public static void MineCoin(double value)
    {
        Count(Condition.COLLECT_MINE_COIN, GameManager.CurrentMineIndex, value);
    }

    public static void CoinVelocity(double total)
    {
        UpdateMissions(Condition.COIN_VELOCITY, m => true, m => Math.Max(m.GetCurrentProcess(), m.conditionIndex == -1
            ? total : Convert.ToDouble(Constant.GetStringPref("vang_per_s" + (m.conditionIndex - 1), "0"))));
    }

    public static void EquipGuardian(int mine)
    {
        UpdateMissions(Condition.EQUIP_GUARDIAN, m => IsMine(m, mine), m => Guardians().FindAll(x => x.roomIndex >= 0
            && (m.conditionIndex == -1 || x.CurrentMine() == m.conditionIndex - 1)).Count);
    }

    public static void ActiveBoost(int mine)
    {
        Count(Condition.ACTIVE_BOOST, mine);
    }

    public static void ActiveBoostGuardian(int mine)
    {
        Count(Condition.ACTIVE_BOOST_GUARDIAN, mine);
    }

    public static void UnlockMine(int mine)
    {
        Count(Condition.UNLOCK_MINE, mine);
    }

    public static void GuardianLevelUp()
    {
        int level = 0;
        foreach (ManagerData g in Guardians())
            level = Mathf.Max(level, g.level);
        UpdateMissions(Condition.GUARDIAN_LEVEL, m => true, m => level);
    }

    public static void BuildHouse(Constant.SKILL_TYPE skill)
    {
        int level = Constant.GetSkill_CurrentUpgradeTime(skill);
        UpdateMissions(Condition.BUILD_HOUSE, m => m.conditionIndex == -1 || m.conditionIndex == (int)skill,
            m => Math.Max(m.GetCurrentProcess(), level));
    }

    public static void FightBoss(int mine, int day)
    {
        // conditionIndex is the boss's day, require the mine number (-1: any mine).
        UpdateMissions(Condition.FIGHT_BOSS, m => (m.require == -1 || m.require == mine + 1) && day >= m.conditionIndex, m => 1);
    }

    public static void FightMonster(int day)
    {
        UpdateMissions(Condition.FIGHT_MONSTER, m => day >= m.conditionIndex, m => m.GetCurrentProcess() + 1);
    }

    public static void HelpGuardian()
    {
        if (Guardians().Exists(x => x.roomIndex >= 0 && x.CurrentMine() == GameManager.CurrentMineIndex))
            UpdateMissions(Condition.HELP_GUARDIAN, m => true, m => m.GetCurrentProcess() + 1);
    }

    public static void KillMonster(int mine)
    {
        Count(Condition.KILL_MONSTER, mine);
    }

    public static void ResetMine(int mine)
    {
        Count(Condition.RESET_MINE, mine);
    }

    public static void UnlockBarrier(int index)
    {
        // Called when the wait ends and again when the barrier is removed: the highest barrier
        // number (index + 1) reached in the mine counts, not the calls.
        UpdateMissions(Condition.UNLOCK_BARRIER, m => IsMine(m, GameManager.CurrentMineIndex), m => Math.Max(m.GetCurrentProcess(), index + 1));
    }

    public static void RecruitGuardian()
    {
        UpdateMissions(Condition.RECRUIT, m => true, m => m.GetCurrentProcess() + 1);
    }

    public static void FeedPrisoner(int mine)
    {
        Count(Condition.FEED_PRISONER, mine);
    }
    #endregion
}
