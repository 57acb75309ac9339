/*
 * Static game helpers. Persisted values are read and written through ObscuredPrefs wrappers. Times
 * and very large numbers are formatted for display. Skill upgrade counts become multipliers, costs
 * and description text through extension methods on int. A skill's state is only its upgrade
 * count, stored under "<SKILL_TYPE name>_UpgradeTime". The value, next-value, cost and description
 * methods all derive from that count. GetMaxUpgradeTime combines the player's gold from
 * VangManager with the UPGRADE_DISCOUNT skill to find how many room upgrades are affordable. The
 * analytics methods have empty bodies.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Firebase.Analytics;

public class Constant
{
    /// <summary>
    /// Member names become pref key prefixes through ToString, so renaming a member moves its saved
    /// upgrade count to a new key that starts at 0. Member order must also match SkillDes, which
    /// GetSkill_UpgradeDes indexes by (int)pType.
    /// </summary>
    public enum SKILL_TYPE
    { 
        VALUE_ONLINE,
        VALUE_OFFLINE,
        TIME_OFFLINE,
        UPGRADE_DISCOUNT,
        PRISONER_NUMBER,
        HAPPY_VALUE,
        TAP_DAMAGE,
        MANAGER_DAMAGE,
        MANAGER_HP,

        /// <summary>
        /// MAX equals the count of real skills (9), which is also the length of SkillDes. No switch
        /// in this class handles it, so it yields value 0 and cost 0.
        /// </summary>
        MAX
    }

    public static int[] START_ROOM = new int[5] {0,16,33,49,65};

    public const int VERSION_CODE = 55;
    public const int CANDIDATE_TIME = 3600 * 3;
    public const int CANDIDATE_LEAVE_TIME = 1800;
    /// <summary>
    /// Hours are unpadded while minutes and seconds are padded to two digits, for example 1, 2, 5
    /// gives "1:02:05".
    /// </summary>
    public const string timeFormat = "{0}:{1:D2}:{2:D2}";
    public const string numberFormat = "F0";
    public const string integerFormat = "N0";
    public const string prisonerFormat = "+{0} prisoner";
    public const string speedBonusFormat = "+{0}% working speed";
    public const string revenueFormat = "+{0}% revenue";

    public const int MAX_ROOM = 16;
    public const int MAX_MANAGER = 10;
    public const int MAX_FREE_SLOT = 6;
    public const int MAX_RECUIRT = 3;
    public const int MAX_MINE = 4;

    public static float[] ROOM_DEANGRY = { 0.08f, 0.07f, 0.06f, 0.05f, 0.04f };

    public static string[] COMMON_HEAD = { "manager_common_f1" };
    public static string[] COMMON_EYES = { "manager_common_eye1", "manager_common_eye2" };
    public static string[] COMMON_HAIR = { "manager_common_f1_hair3", "manager_common_f1_hair2", "manager_common_f1_hair1" };
    public static string[] COMMON_NOSE = { "manager_common_nose3", "manager_common_nose2", "manager_common_nose1" };

    public static string[] mineTitle = new string[5] { "the Gold Mine", "the Crystal Mine", "the Emerald Mine", "the Amethyst Mine", "the Garnet Mine" };

    public const string UPGRADE_ROOM_des = "Upgrade {0}'s cell {1} to level {2}";
    public const string UNLOCK_ROOM_des = "Unlock {0}'s cell {1}";
    public const string UNLOCK_MINE_des = "Unlock {0}";
    public const string RESET_MINE_des = "Release all prisoners in {0} {1} times";
    public const string ACTIVE_BOOST_des = "Active {0}'s prisoners happy mode {1} times";
    public const string ACTIVE_BOOST_GUARDIAN_des = "Active {0}'s prisoners and guardian happy mode {1} times";
    public const string GUARDIAN_LEVEL_des = "Have {0} guardians reach level {1}";
    public const string RECRUIT_des = "Recruit {0} guardian";
    public const string FEED_PRISONER_des = "Feed your prisoners in {0} {1} times";
    public const string UNLOCK_BARRIER_des = "Remove barrier {0} in {1}";
    public const string BUILD_HOUSE_des = "Build {0:N0} house to level {1}";
    public const string BUILD_CITY_des = "Build {0:N0} buildings in world map";
    public const string EQUIP_GUARDIAN_des = "Assign {1:N0} guardians to {0}";
    public const string COLLECT_HAPPY_COIN_des = "Collect {1} coins during happy mode in {0}";
    public const string COLLECT_MINE_COIN_des = "Collect {1} coins in {0}";
    public const string COIN_VELOCITY_des = "{0}'s coins productivity reach {1}/s";
    public const string KILL_MONSTER_des = "Crush {0} monsters in {1}";
    public const string FIGHT_BOSS_des = "Win against {0}'s level {1} boss";
    public const string FIGHT_MONSTER_des = "Win against {0} monsters";
    public const string HELP_GUARDIAN_des = "Win {0} monsters with the guardians support.";

    public const int START_EVENT_INDEX = 3;

    /// <summary>
    /// One rich-text template per skill in SKILL_TYPE order. The {0} placeholder receives the
    /// integer that GetSkill_UpgradeDes derives from the skill value.
    /// </summary>
    private static string[] SkillDes = { "Increase total online productivity by <size=\"20\"><color=\"#0097FF\">{0}%</color></size>.",
        "Increase total offline productivity by <size=\"20\"><color=\"#0097FF\">{0}%</color></size>.",
        "Increase maximun offline time to <size=\"20\"><color=\"#0097FF\">{0} hours</color></size>.",
        "Divide the upgrade cost by <size=\"20\"><color=\"#0097FF\">{0}</color></size>.",
        "Increase total release prisoner by <size=\"20\"><color=\"#0097FF\">{0}%</color></size>.",
        "Increase productivity on HAPPY mode by <size=\"20\"><color=\"#0097FF\">{0}%</color></size>.",
        "Increase tap damage by <size=\"20\"><color=\"#0097FF\">{0}%</color></size>.",
        "Increase guardian's damage by <size=\"20\"><color=\"#0097FF\">{0}%</color></size>.",
        "Increase guardian's HP by <size=\"20\"><color=\"#0097FF\">{0}%</color></size>." };

    private enum SUFFIX : int
    {
        K = 0,
        M = 1,
        B = 2,
        T = 3,
        Qa = 4,//QUADRILLION,
        Qu = 5,//QUINTILLION,
        Sxt = 6,//SEXTILLION,
        Spt = 7,//SEPTILLION,
        Oct = 8,//OCTILLION,
        Non = 9,//NONILLION,
        Dec = 10,//DECILLION,
        aa = 11,//UNDECILLION,
        bb = 12,//DUODECILLION,
        cc = 13,//TREDECILLION,
        ee = 14,//QUATTUORDECILLION,
        ff = 15,//QUINDECILLION,
        gg = 16,//SEXDECILLION
        hh = 17,//SEPTDECIILION
        ii = 18,//OCTODECILLION
        kk = 19,//NOVEMDECILLION
        ll = 20,//VIGINTILLION
        mm = 21,//UNVIGINTILLION
        nn = 22,//DUOVIGINTILLION
        oo = 23,//TRESVIGINTILLION
        pp = 24,//QUATTORVIGINTILLION
        qq = 25,//QUINVIGINTILLION
        rr = 26,//SEXVIGINTILLION
        ss = 27,//SEPTENVIGINTILLION
        tt = 28,//OCTOVIGINTILLION
        uu = 29,//NOVEMVIGINTILLION
        vv = 30,//TRIGINTILLION
        ww = 31,
        xx = 32,
        yy = 33,
        zz = 34,
    }

    /// <summary>
    /// G4 keeps four significant digits, so 12.3456 prints as "12.35".
    /// </summary>
    private const string doubleFormat = "G4";

    /// <summary>
    /// Returns a fixed 15 until the tutorial's isTutMonster flag is set. After that, the day number
    /// decides the event time.
    /// </summary>
    public static int GetEventTime(int day)
    {
        if (!GameManager.instance.tutorialView.isTutMonster)
            return 15;
        return day.DayEventTimeNextDay();
    }

    /// <summary>
    /// These wrappers send every pref access in this class through ObscuredPrefs. That includes
    /// skill counts, prison totals and cell unlock flags.
    /// </summary>
    public static int GetIntPref(string key, int defaultValue)
    {
        return ObscuredPrefs.GetInt(key, defaultValue);
    }

    public static void DeleteAll()
    {
        // Clears every stored pref, so all skill upgrade counts fall back to 0 and unlocked cells
        // read as locked.
        ObscuredPrefs.DeleteAll();
    }

    public static float GetFloatPref(string key, float defaultValue)
    {
        return ObscuredPrefs.GetFloat(key,defaultValue);
    }

    public static string GetStringPref(string key, string defaultValue)
    {
        return ObscuredPrefs.GetString(key, defaultValue);
    }

    public static bool GetBoolPref(string key, bool defaultValue)
    {
        return ObscuredPrefs.GetBool(key, defaultValue);
    }

    public static void SetIntPref(string key, int value)
    {
        ObscuredPrefs.SetInt(key, value);
    }

    public static void SetFloatPref(string key, float value)
    {
        ObscuredPrefs.SetFloat(key, value);
    }

    public static void SetStringPref(string key, string value)
    {
        ObscuredPrefs.SetString(key, value);
    }

    public static void SetBoolPref(string key, bool value)
    {
        ObscuredPrefs.SetBool(key, value);
    }

    /// <summary>
    /// Splits seconds into h/m/s and drops leading zero units. For example, 3725 gives 1h 2m 5s and
    /// "1:02:05s", 125 gives "02:05s", and 45 gives "45s".
    /// </summary>
    public static string ToDateTimeString(int seconds)
    {
        int hours = seconds / 3600;
        int minutes = (seconds % 3600) / 60;
        int newSeconds = seconds % 60;
        if (hours > 0)
        {
            return (String.Format(timeFormat, hours, minutes, newSeconds)) + "s";
        }
        else
        {
            if(minutes > 0)
            {
                return minutes.ToString("00") + ":" + newSeconds.ToString("00") + "s";
            }
            else
            {
                return newSeconds.ToString("00") + "s";
            }
        }
    }

    /// <summary>
    /// Divides by 1000 until the value is under 1000, counting steps to pick the suffix. For
    /// example, 1,234,567 divides twice to 1.234567 with index 1 ("M"), which prints "1.235M".
    /// Below 1000 no suffix applies, and the value is cast to int, which truncates 999.9 to "999".
    /// The loop stops at zz. Past that cap, a remainder of 10000 or more is printed by G4 in
    /// exponent notation.
    /// </summary>
    public static string ToDoubleString(double pValue)
    {
        int suffixIndex = -1;

        while (pValue >= 1000 && suffixIndex < (int)SUFFIX.zz)
        {
            pValue /= 1000;
            suffixIndex++;
        }

        string suffix = String.Empty;

        if (suffixIndex >= 0)
        {
            suffix = ((Constant.SUFFIX)suffixIndex).ToString();
            return pValue.ToString(doubleFormat) + suffix;
        }

        return ((int)pValue).ToString();
    }

    public static DateTime GetTimeNow()
    {
        return DateTime.Now;
    }

    public static int GetResetRewardValue(int numberPrisoner)
    {
        return numberPrisoner.ResetSystemTotalValueReset();
    }

    /// <summary>
    /// The base count is stored per mine under "total_prison" plus the current mine index. It is
    /// scaled by the PRISONER_NUMBER multiplier and truncated, so a base of 50 with a multiplier of
    /// 1.2 gives 60.
    /// </summary>
    public static int GetTotalPrison()
    {
        float basePrison = GetIntPref("total_prison" + GameManager.CurrentMineIndex, 0);
        float skillUpgrade = GetSkill_CurrentUpgradeValue(SKILL_TYPE.PRISONER_NUMBER);
        return (int)(basePrison * skillUpgrade);
    }

    /// <summary>
    /// Packs the current mine's monster attack for that day into x and its HP into y.
    /// </summary>
    public static Vector2 GetMonsterData(int day)
    {
        Vector2 data = Vector2.zero;

        data.x = day.DayEventMonsterAttack(GameManager.CurrentMineIndex);
        data.y = day.DayEventMonsterHp(GameManager.CurrentMineIndex);

        return data;
    }

    /// <summary>
    /// Caps the unlock time at 86,400 seconds (24 hours), whatever the room's own time is.
    /// </summary>
    public static int GetRoomUnlockTime(int roomIndex)
    {
        return Mathf.Min(roomIndex.GeneratorUnlockTime(),24 * 60 * 60);
    }

    public static double GetRoomCurrentUpgradeCost(int roomIndex, int currentUpgradeTime)
    {
        return roomIndex.EconomyUpgradeCostValue(currentUpgradeTime);
    }

    /// <summary>
    /// Cost of buying x upgrades at once, taken over the range from currentUpgradeTime to
    /// currentUpgradeTime + x.
    /// </summary>
    public static double GetRoomCurrentUpgradeCost(int roomIndex, int currentUpgradeTime, int x)
    {
        return roomIndex.EconomyMutipleUpgradeCost(currentUpgradeTime, currentUpgradeTime + x);
    }

    public static bool CheckInstallPackage(string packageName)
    {
        // Returns false for every package name.
        return false;
    }

    /// <summary>
    /// Gold is divided by the discount multiplier before costs are compared against it. The loop
    /// grows the batch in steps of 10 while that batch is cheaper than gold. At the first step that
    /// is not, it walks back up to nine levels to find the largest affordable count. For example,
    /// if 23 upgrades are affordable but 24 are not, batches 10 and 20 pass, 30 fails, and the walk
    /// from 30 down stops at 23 (i = 7). If none of those ten is affordable, x falls back to 1, and
    /// the result is never below 1 even when gold covers nothing.
    /// </summary>
    public static int GetMaxUpgradeTime(int roomIndex, int currentUpgradeTime)
    {
        double vang = VangManager.GetInstance().GetVang();
        float upgradeDiscount = GetSkill_CurrentUpgradeValue(SKILL_TYPE.UPGRADE_DISCOUNT);
        vang = vang / upgradeDiscount;
        int mutiply = 1;
        bool isEnd = false;
        int x = 1;
        while (!isEnd)
        {
            int increase = mutiply * 10;
            int time = currentUpgradeTime + increase;
            // Here a batch must cost strictly less than gold to advance, while the walk-back below
            // accepts a cost equal to gold. So an exact match at a multiple of 10 is still found
            // at i = 0.
            if (roomIndex.EconomyMutipleUpgradeCost(currentUpgradeTime, time) < vang)
            {
                mutiply++;
            }
            else
            {
                for (int i = 0; i < 10; i++)
                {
                   if(roomIndex.EconomyMutipleUpgradeCost(currentUpgradeTime,time - i) <= vang)
                    {
                        isEnd = true;
                        x = increase - i;
                        break;
                    }    
                }
               
                if(!isEnd)
                {
                    isEnd = true;
                    x = 1;
                }
            }
        }
        return Mathf.Max(x, 1);
    }

    /// <summary>
    /// Maps the stored upgrade count to the skill's current effect. Percentage skills are divided
    /// by 100 into a multiplier, so 150 becomes 1.5. TIME_OFFLINE stays a raw number that the
    /// description shows as hours. MAX, or any unmatched type, returns 0.
    /// </summary>
    public static float GetSkill_CurrentUpgradeValue(SKILL_TYPE pType)
    {
        float value = 0;
        int currentTime = GetSkill_CurrentUpgradeTime(pType);

        switch (pType)
        {
            case SKILL_TYPE.VALUE_ONLINE:
                value = currentTime.ValueSkillUpgradeProducOnline() / 100.0f;
                break;
            case SKILL_TYPE.VALUE_OFFLINE:
                value = currentTime.ValueSKillUpgradeProductOffline() / 100.0f;
                break;
            case SKILL_TYPE.TIME_OFFLINE:
                value = currentTime.ValueSkillOfflineTime();
                break;
            case SKILL_TYPE.UPGRADE_DISCOUNT:
                value = currentTime.ValueSkillDiscountUpgradeCost() / 100.0f;
                break;
            case SKILL_TYPE.PRISONER_NUMBER:
                value = currentTime.ValueSKillIncPrisonValue() / 100.0f;
                break;
            case SKILL_TYPE.HAPPY_VALUE:
                value = currentTime.ValueSkillHappyTimeCoinValue() / 100.0f;
                break;
            case SKILL_TYPE.TAP_DAMAGE:
                value = currentTime.ValueSkillTapDamage() / 100.0f;
                break;
            case SKILL_TYPE.MANAGER_DAMAGE:
                value = currentTime.ValueSKillDamageManager() / 100.0f;
                break;
            case SKILL_TYPE.MANAGER_HP:
                value = currentTime.ValueSkillHpManager() / 100.0f;
                break;
        }
        return value;
    }

    /// <summary>
    /// Reads the key "&lt;name&gt;_UpgradeTime", for example "TAP_DAMAGE_UpgradeTime". A skill
    /// never upgraded reads 0.
    /// </summary>
    public static int GetSkill_CurrentUpgradeTime(SKILL_TYPE pType)
    {
        return GetIntPref(pType.ToString() + "_UpgradeTime", 0);
    }

    public static void SetSkill_CurrentUpgradeTime(SKILL_TYPE pType, int time)
    {
        SetIntPref(pType.ToString() + "_UpgradeTime", time);
    }

    /// <summary>
    /// Writes a separate "&lt;name&gt;_Value" key. The value getters here recompute from the count
    /// instead.
    /// </summary>
    public static void SetSkill_CurrentUpgradeValue(SKILL_TYPE pType, float value)
    {
        SetFloatPref(pType.ToString() + "_Value", value);
    }

    /// <summary>
    /// Uses the same mapping as GetSkill_CurrentUpgradeValue but at count + 1, which gives the
    /// effect the next purchase would have.
    /// </summary>
    public static float GetSkill_NextUpgradeValue(SKILL_TYPE pType)
    {
        float value = 0;
        int currentTime = GetSkill_CurrentUpgradeTime(pType) + 1;

        switch (pType)
        {
            case SKILL_TYPE.VALUE_ONLINE:
                value = currentTime.ValueSkillUpgradeProducOnline() / 100.0f;
                break;
            case SKILL_TYPE.VALUE_OFFLINE:
                value = currentTime.ValueSKillUpgradeProductOffline() / 100.0f;
                break;
            case SKILL_TYPE.TIME_OFFLINE:
                value = currentTime.ValueSkillOfflineTime();
                break;
            case SKILL_TYPE.UPGRADE_DISCOUNT:
                value = currentTime.ValueSkillDiscountUpgradeCost() / 100.0f;
                break;
            case SKILL_TYPE.PRISONER_NUMBER:
                value = currentTime.ValueSKillIncPrisonValue() / 100.0f;
                break;
            case SKILL_TYPE.HAPPY_VALUE:
                value = currentTime.ValueSkillHappyTimeCoinValue() / 100.0f;
                break;
            case SKILL_TYPE.TAP_DAMAGE:
                value = currentTime.ValueSkillTapDamage() / 100.0f;
                break;
            case SKILL_TYPE.MANAGER_DAMAGE:
                value = currentTime.ValueSKillDamageManager() / 100.0f;
                break;
            case SKILL_TYPE.MANAGER_HP:
                value = currentTime.ValueSkillHpManager() / 100.0f;
                break;
        }
        return value;
    }

    /// <summary>
    /// Price of the next level, taken at count + 1. Returns 0 for MAX or any unmatched type.
    /// </summary>
    public static double GetSkill_NextUpgradeCost(SKILL_TYPE pType)
    {
        int currentTime = GetSkill_CurrentUpgradeTime(pType) + 1;
        double pCost = 0;
        switch (pType)
        {
            case SKILL_TYPE.VALUE_ONLINE:
                pCost = currentTime.CostSkillUpgradeProductOnline();
                break;
            case SKILL_TYPE.VALUE_OFFLINE:
                pCost = currentTime.CostSkillUpgradeProfuctOffline();
                break;
            case SKILL_TYPE.TIME_OFFLINE:
                pCost = currentTime.CostSkillOfflineTime();
                break;
            case SKILL_TYPE.UPGRADE_DISCOUNT:
                pCost = currentTime.CostSkillDiscountUpgradeCost();
                break;
            case SKILL_TYPE.PRISONER_NUMBER:
                pCost = currentTime.CostSkillIncPrisonValue();
                break;
            case SKILL_TYPE.HAPPY_VALUE:
                pCost = currentTime.CostSkillHappyTimeCoinValue();
                break;
            case SKILL_TYPE.TAP_DAMAGE:
                pCost = currentTime.CostSkillTapDamage();
                break;
            case SKILL_TYPE.MANAGER_DAMAGE:
                pCost = currentTime.CostSkillDamageManager();
                break;
            case SKILL_TYPE.MANAGER_HP:
                pCost = currentTime.CostSkillHpManager();
                break;
        }

        return pCost;
    }

    /// <summary>
    /// Turns a skill value into the number its template shows. Multipliers lose their base 100%, so
    /// 1.25 becomes 125 - 100 = 25 and the text reads "by 25%". TIME_OFFLINE is truncated to whole
    /// hours. UPGRADE_DISCOUNT is inverted, so 0.5 becomes 2 and the text reads "Divide the upgrade
    /// cost by 2".
    /// </summary>
    public static string GetSkill_UpgradeDes(SKILL_TYPE pType, float value)
    {
        int uValue = 0;
        switch (pType)
        {
            case SKILL_TYPE.VALUE_ONLINE:
            case SKILL_TYPE.VALUE_OFFLINE:
            case SKILL_TYPE.PRISONER_NUMBER:
            case SKILL_TYPE.HAPPY_VALUE:
            case SKILL_TYPE.TAP_DAMAGE:
            case SKILL_TYPE.MANAGER_DAMAGE:
            case SKILL_TYPE.MANAGER_HP:
                uValue = (int)(value * 100) - 100;
                break;
            case SKILL_TYPE.TIME_OFFLINE:
                uValue = (int)value;
                break;
            case SKILL_TYPE.UPGRADE_DISCOUNT:
                uValue = (int)(1/value);
                break;
        }
        return String.Format(SkillDes[(int)pType], uValue);
    }

    public static int ConvertControlToDamage(int controlValue)
    {
        // Damage is four times control, so a control of 15 deals 60.
        return controlValue * 4;
    }

    public static void UnlockCell(int index)
    {
        // Marks the cell by setting the key "IsUnLock" plus the index to true.
        SetBoolPref("IsUnLock" + index, true);
    }

    #region ANALYTICS

    /// <summary>
    /// The analytics entry points have empty bodies, so calls to them record nothing.
    /// </summary>
    public static void LogAnalytics(string category, string action, string label = "", Int64 value = 0)
    {
    }

    public static void LogFirebaseEvent(string eventName)
    {
    }

    public static void LogFirebaseEvent(string eventName, params Parameter[] _params)
    {
    }

    public static void LogUserProperty(string name, string value)
    {
    }
    #endregion
}
