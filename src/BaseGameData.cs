/*
 * Declares the serializable value types that hold balance data: general settings, per-generator
 * and per-guardian tuning, missions, ad limits, mine unlocks, event rows and slot costs. They
 * carry no logic. [System.Serializable] lets Unity's serializer and JsonUtility fill them.
 * DALVEREX_BaseData gathers several of them in lists. Being structs, items read from a list are copies,
 * so a change must be written back through the list indexer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region Value_Data

[System.Serializable]
public struct DALVEREX_GameSetting
{
    public int tapDamageBase;
    public int limitedTap;
    public int baseOffineTime;
    public float offlineProductRate;
    public float controlConvertDamage;
    public float baseHappyMode;
}

[System.Serializable]
public struct DALVEREX_ExpGenerator
{
    public int index;
    public float expPerSecond;
}

[System.Serializable]
public struct DALVEREX_AdsLimitedData
{
    /// <summary>
    /// One row per ad position, with a count limit and a reset time.
    /// </summary>
    public DALVEREX_BaseGameData.TypeADSPosition adsPosition;
    public int limitedAds;
    public int resetTime;
}

[System.Serializable]
public struct DALVEREX_BaseData
{
    /// <summary>
    /// Field names are what serialization stores, so renaming one loses its saved data unless
    /// FormerlySerializedAs carries the old name.
    /// </summary>
    public List<DALVEREX_GuardianConfig> guardianConfigList;
    /// <summary>
    /// Both slot lists share one row type, pairing a slot type with a gem value.
    /// </summary>
    public List<DALVEREX_SlotGuardianCost> slotInventoryGuardian;
    public List<DALVEREX_SlotGuardianCost> slotApplyGuardian;
    public List<DALVEREX_ExpGenerator> expGeneratorList;
    public List<DALVEREX_GeneratorRateHappyMode> generatorRateHappyModeList;
    public List<DALVEREX_BonusRewardPrisonRequire> bonusRewardPrisonReuqireList;
}

[System.Serializable]
public struct DALVEREX_MineUnlockConfig
{
    public int index;
    public int roomUnlock;
    /// <summary>
    /// Cost is a double, so values can grow far past the int and long range.
    /// </summary>
    public double cost;
    public int turnStart;
    public float coinBonus;
    public float expBonus;
    public float resetValue;
}


[System.Serializable]
public struct DALVEREX_NoelEvent
{
    public int cost;
    public int monsterValue;
    public int bossValue;
}

[System.Serializable]
public struct DALVEREX_MissionData
{
    public int id;
    public DALVEREX_BaseGameData.MissionType missiontType;
    /// <summary>
    /// require and number_reward are doubles, like DALVEREX_MineUnlockConfig.cost.
    /// </summary>
    public double require;
    public double number_reward;
    public DALVEREX_BaseGameData.TypeReward typeReward;
    public DALVEREX_BaseGameData.ConditionType conditionType;
    public int conditionIndex;
}

[System.Serializable]
public struct DALVEREX_BonusRewardPrisonRequire
{
    public float percentageAppear;
    public int mutipleIncome;
    public float bonusHappyRate;
}



[System.Serializable]
public struct DALVEREX_IndivMultiGen
{
    /// <summary>
    /// One float per step from x25Boost to x500Boost in steps of 25, twenty in all, for the
    /// generator given by genIndex.
    /// </summary>
    public int genIndex;
    public float x25Boost;
    public float x50Boost;
    public float x75Boost;
    public float x100Boost;
    public float x125Boost;
    public float x150Boost;
    public float x175Boost;
    public float x200Boost;
    public float x225Boost;
    public float x250Boost;
    public float x275Boost;
    public float x300Boost;
    public float x325Boost;
    public float x350Boost;
    public float x375Boost;
    public float x400Boost;
    public float x425Boost;
    public float x450Boost;
    public float x475Boost;
    public float x500Boost;
}

#endregion

#region GuardianConfig

[System.Serializable]
public struct DALVEREX_GeneratorRateHappyMode
{
    public int index;
    public float rate;
}
[System.Serializable]
public struct DALVEREX_GuardianApplyPiority
{
    public int tier;
    public ManagerData.TYPE typeManager;
    public int priority;
    public int dayUnlock;
}

[System.Serializable]
public struct DALVEREX_GeneratorConfig
{
    public int index;
    public double baseIncome;
    public double baseCost;
    public float multFactor;
    public float baseCost_inc;
    public int workingTime;
    public int baseValue;
    public int upgradeValue;
    public int promotionValue;
    public int timeUnlock;
    public int happyModeValue;
}


[System.Serializable]
public struct DALVEREX_GuardianConfig
{
    public int index;
    public ManagerData.TYPE typeGuardian;
    public int maxLevel;
    public int minLevel;
    public int totalValue;
    public int minControl;
    public int maxControl;
}

[System.Serializable]
public struct DALVEREX_GuardianDayEventReward
{
    /// <summary>
    /// Three fixed slots, each a manager type with a tier, rather than a list.
    /// </summary>
    public ManagerData.TYPE managerSlot01;
    public int tierSlot01;
    public ManagerData.TYPE managerSlot02;
    public int tierSlot02;
    public ManagerData.TYPE managerSlot03;
    public int tierSlot03;
}

[System.Serializable]
public struct AbilityConfigGuardian
{
    public int index;
    public ManagerData.TYPE_ABILITY typeAbility;
    /// <summary>
    /// Seven min/max pairs numbered 01 to 07, plus one baseValue.
    /// </summary>
    public float min01;
    public float max01;
    public float min02;
    public float max02;
    public float min03;
    public float max03;
    public float min04;
    public float max04;
    public float min05;
    public float max05;
    public float min06;
    public float max06;
    public float min07;
    public float max07;

    public float baseValue;
}


#endregion

#region SlotGuardian
/// <summary>
/// Representation of MaxAccountSlot according price
/// </summary>
[System.Serializable]
public struct DALVEREX_SlotGuardianCost
{
    public DALVEREX_BaseGameData.TypeSlotGuardian typeSlot;
    public int valueGem;
}



#endregion
