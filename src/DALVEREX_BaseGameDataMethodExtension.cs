/*
 * Turns the configuration held by the DALVEREX_BaseGameData singleton into game numbers: generator
 * costs, incomes and milestone multipliers, guardian stat rolls and random abilities, day-event
 * rewards, slot prices, mine bonuses, missions and ad limits. Every method is static and reads
 * DALVEREX_BaseGameData.Instance at call time, so the singleton must be loaded before the first call.
 * Most methods are plain indexed reads, and the derived ones build on them, such as unlock cost
 * from base cost and multiplier, or upgrade percentage from two milestone products. Out-of-range
 * indexes are handled per method: some clamp to the last entry, one returns -1, and the rest index
 * directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DALVEREX_BaseGameDataMethodExtension
{
    /// <summary>
    /// Looks up the happy-mode rate by tier in the base data list, and tier is used directly as the
    /// list index, so it must be within that list.
    /// </summary>
    public static float HappyModeIncreaseRate(int tier)
    {
        return DALVEREX_BaseGameData.Instance.baseData.generatorRateHappyModeList[tier].rate;
    }
    
    public static int HappyModeValueGenerator(int index)
    {
        return DALVEREX_BaseGameData.Instance.generatorConfigList[index].happyModeValue;
    }

    public static int GeneratorBaseValue(int index)
    {
        return DALVEREX_BaseGameData.Instance.generatorConfigList[index].baseValue;
    }

    public static int GeneratorUpgradeValue(int index)
    {
        return DALVEREX_BaseGameData.Instance.generatorConfigList[index].upgradeValue;
    }
    public static int GeneratorPromotionValue(int index)
    {
        return DALVEREX_BaseGameData.Instance.generatorConfigList[index].promotionValue;
    }

    public static double GeneratorBaseIncome(int index)
    {
        return DALVEREX_BaseGameData.Instance.generatorConfigList[index].baseIncome;
    }

    public static double GeneratorBaseCost(int index)
    {
        return DALVEREX_BaseGameData.Instance.generatorConfigList[index].baseCost;
    }

    public static double GeneratorUnlockCost(int index)
    {
        // Cost of the 21st step in a geometric series: baseCost times multFactor to the 20th
        // power. With baseCost 10 and multFactor 1.07, 1.07^20 is about 3.87, giving about 38.7.
        // Mathf.Pow works in float, so the factor carries float precision before it is multiplied
        // as a double.
        return GeneratorBaseCost(index) * Mathf.Pow(GeneratorCostMultFactor(index), 20);
    }
    
    public static double GeneratorUnlockBarrierCost(int index)
    {
        // Same value as GeneratorUnlockCost divided by 15; with the figures above that is about
        // 38.7 / 15 ≈ 2.58.
        return GeneratorBaseCost(index) * Mathf.Pow(GeneratorCostMultFactor(index), 20)/15;
    }

    public static float GeneratorCostMultFactor(int index)
    {
        return DALVEREX_BaseGameData.Instance.generatorConfigList[index].multFactor;
    }
    public static float GeneratorCostMultInc(int index)
    {
        // Returns the baseCost_inc field, not multFactor.
        return DALVEREX_BaseGameData.Instance.generatorConfigList[index].baseCost_inc;
    }
    public static float GeneratorWorkingTime(int index)
    {
        return DALVEREX_BaseGameData.Instance.generatorConfigList[index].workingTime;
    }
    /// <summary>
    /// Product of the milestone boosts reached at this level for generator index. Each flag below
    /// is 1 once level reaches its threshold (every 25 levels up to 500) and 0 otherwise, and
    /// Math.Pow(boost, 0) is 1, so unreached milestones drop out of the product.
    /// </summary>
    public static double GeneratorBonusMutiple(int index, int level)
    {
        DALVEREX_IndivMultiGen individualMG = DALVEREX_BaseGameData.Instance.indivMultiGenList[index];
        var x25 = (level >= 25) ? 1 : 0;
        var x50 = (level >= 50) ? 1 : 0;
        var x75 = (level >= 75) ? 1 : 0;
        var x100 = (level >= 100) ? 1 : 0;
        var x125 = (level >= 125) ? 1 : 0;
        var x150 = (level >= 150) ? 1 : 0;
        var x175 = (level >= 175) ? 1 : 0;
        var x200 = (level >= 200) ? 1 : 0;
        var x225 = (level >= 225) ? 1 : 0;
        var x250 = (level >= 250) ? 1 : 0;
        var x275 = (level >= 275) ? 1 : 0;
        var x300 = (level >= 300) ? 1 : 0;
        var x325 = (level >= 325) ? 1 : 0;
        var x350 = (level >= 350) ? 1 : 0;
        var x375 = (level >= 375) ? 1 : 0;
        var x400 = (level >= 400) ? 1 : 0;
        var x425 = (level >= 425) ? 1 : 0;
        var x450 = (level >= 450) ? 1 : 0;
        var x475 = (level >= 475) ? 1 : 0;
        var x500 = (level >= 500) ? 1 : 0;

        // Example: at level 60 only x25 and x50 are set, so bonus = x25Boost * x50Boost, and with
        // both at 2 that is 4. At level 24 or below every term is 1 and the bonus is 1. Levels
        // above 500 add nothing further.
        return Math.Pow(individualMG.x25Boost, x25) * Math.Pow(individualMG.x50Boost, x50) *
                    Math.Pow(individualMG.x75Boost, x75) *
                    Math.Pow(individualMG.x100Boost, x100) * Math.Pow(individualMG.x125Boost, x125) *
                    Math.Pow(individualMG.x150Boost, x150) * Math.Pow(individualMG.x175Boost, x175) *
                    Math.Pow(individualMG.x200Boost, x200) * Math.Pow(individualMG.x225Boost, x225) *
                    Math.Pow(individualMG.x250Boost, x250) *
                    Math.Pow(individualMG.x275Boost, x275) * Math.Pow(individualMG.x300Boost, x300) *
                    Math.Pow(individualMG.x325Boost, x325) * Math.Pow(individualMG.x350Boost, x350) *
                    Math.Pow(individualMG.x375Boost, x375) * Math.Pow(individualMG.x400Boost, x400) *
                    Math.Pow(individualMG.x425Boost, x425) * Math.Pow(individualMG.x450Boost, x450) *
                    Math.Pow(individualMG.x475Boost, x475) * Math.Pow(individualMG.x500Boost, x500);
    }

    public static int GeneratorUnlockTime(this int index)
    {
        return DALVEREX_BaseGameData.Instance.generatorConfigList[index].timeUnlock;
    }

    /// <summary>
    /// Percent gain in the milestone product when going from currentLevel to nextLevel: (next /
    /// current - 1) * 100. From 49 to 50 with x50Boost 2 the ratio is 2 and the result is 100; if
    /// no milestone lies between the two levels the ratio is 1 and the result is 0.
    /// </summary>
    public static float GetPercentageBonusUpgrade(int index, int currentLevel, int nextLevel)
    {
        return ((float) (GeneratorBonusMutiple(index, nextLevel) / GeneratorBonusMutiple(index, currentLevel)) - 1f) * 100f;
    }

    public static float GiftPercentageAppear(int index)
    {
        // An index past the list returns -1 instead of throwing, so callers can treat a negative
        // value as no entry. GiftPercentageBonus below indexes the same list without this check.
        if (index < DALVEREX_BaseGameData.Instance.baseData.bonusRewardPrisonReuqireList.Count)
            return DALVEREX_BaseGameData.Instance.baseData.bonusRewardPrisonReuqireList[index].percentageAppear;
        return -1f;
    }

    public static float GiftPercentageBonus(int index)
    {
        return DALVEREX_BaseGameData.Instance.baseData.bonusRewardPrisonReuqireList[index].bonusHappyRate;
    }

    public static float RoommTranningExp(int tierIndex)
    {
        return DALVEREX_BaseGameData.Instance.baseData.expGeneratorList[tierIndex].expPerSecond;
    }

    public static int RandomGuardianControlValue(this int tier, ManagerData.TYPE typeGuardian)
    {
        var config = DALVEREX_BaseGameData.Instance.baseData.guardianConfigList.Find(x =>
            x.index == tier && x.typeGuardian == typeGuardian);
        // Random.Range with int arguments excludes its upper bound, so the +1 lets maxControl
        // itself be rolled: min 5 and max 8 give one of 5, 6, 7 or 8. The config is the first
        // entry matching both tier and guardian type.
        return UnityEngine.Random.Range(config.minControl, config.maxControl + 1);
    }

    public static int RandomGuardianHpValue(this int tier, ManagerData.TYPE typeGuardian, int controlValue)
    {
        var config = DALVEREX_BaseGameData.Instance.baseData.guardianConfigList.Find(x =>
            x.index == tier && x.typeGuardian == typeGuardian);

        // HP is whatever remains of the config's totalValue after control, so the two sum to
        // totalValue: total 100 with control 30 gives 70. Pass the value returned by
        // RandomGuardianControlValue for the same tier and type.
        return config.totalValue - controlValue;
    }

    public static int GetOfflineTimeBase()
    {
        return DALVEREX_BaseGameData.Instance.gameSetting.baseOffineTime;
    }

    public static int GetBaseTapDamage()
    {
        return DALVEREX_BaseGameData.Instance.gameSetting.tapDamageBase;
    }

    public static float GetBaseHappyMode()
    {
        return DALVEREX_BaseGameData.Instance.gameSetting.baseHappyMode;
    }

    public static float GetControlConvertDamageValue()
    {
        return DALVEREX_BaseGameData.Instance.gameSetting.controlConvertDamage;
    }

    /// <summary>
    /// Fills the caller's rewardList with the guardians granted on a day-event day. The list is
    /// cleared first, so day zero or below, or any day that isn't a multiple of 5, leaves it empty.
    /// </summary>
    public static void DayEventGuardianReward(int day, List<KeyValuePair<ManagerData.TYPE, int>> rewardList)
    {
        rewardList.Clear();
        if (day <= 0 || day % 5 != 0) return;
        // Every fifth day maps to the next reward row: day 5 to index 0, day 10 to index 1. Days
        // past the table keep reusing its last row; with 3 rows, day 40 (index 7) gets row 2.
        var index = day / 5 - 1;
        var reward = new DALVEREX_GuardianDayEventReward();
        var list = DALVEREX_BaseGameData.Instance.listGuardianDayEvent;
        if (index < list.Count)
        {
            reward = list[index];
        }
        else
        {
            reward = list[list.Count - 1];
        }
        
        rewardList.Clear();
        // A slot whose type is ManagerData.TYPE.MAX counts as empty and is skipped, so the list
        // ends with zero to three (type, tier) pairs in slot order.
        if (reward.managerSlot01 != ManagerData.TYPE.MAX)
        {
            rewardList.Add(new KeyValuePair<ManagerData.TYPE, int>(reward.managerSlot01, reward.tierSlot01));
        }
        if (reward.managerSlot02 != ManagerData.TYPE.MAX)
        {
            rewardList.Add(new KeyValuePair<ManagerData.TYPE, int>(reward.managerSlot02, reward.tierSlot02));
        }
        if (reward.managerSlot03 != ManagerData.TYPE.MAX)
        {
            rewardList.Add(new KeyValuePair<ManagerData.TYPE, int>(reward.managerSlot03, reward.tierSlot03));
        }
    }

    public static KeyValuePair<DALVEREX_BaseGameData.TypeSlotGuardian, int> GuardianApplySlotPrice(int index)
    {
        // No clamping here: index must be below GuardianApplyLimitedSlot(), which returns the
        // length of the same list.
        return new KeyValuePair<DALVEREX_BaseGameData.TypeSlotGuardian, int>(DALVEREX_BaseGameData.Instance.baseData.slotApplyGuardian[index].typeSlot, 
            DALVEREX_BaseGameData.Instance.baseData.slotApplyGuardian[index].valueGem);
    }

    public static int GuardianApplyLimitedSlot()
    {
        return DALVEREX_BaseGameData.Instance.baseData.slotApplyGuardian.Count;
    } 
    
    public static KeyValuePair<DALVEREX_BaseGameData.TypeSlotGuardian, int> GuardianInventorySlotPrice(int index)
    {
        
        var list = DALVEREX_BaseGameData.Instance.baseData.slotInventoryGuardian;
        // Unlike the apply slots, every inventory slot past the table costs the same as the last
        // configured slot.
        if (index < list.Count)
        {
            return new KeyValuePair<DALVEREX_BaseGameData.TypeSlotGuardian, int>(list[index].typeSlot, 
                list[index].valueGem);
        }
        else
        {
            return new KeyValuePair<DALVEREX_BaseGameData.TypeSlotGuardian, int>(list[list.Count-1].typeSlot, 
                list[list.Count-1].valueGem);
        }
    }
    
    public static KeyValuePair<ManagerData.TYPE, int> GuardianApplyRandomGuardian(this int dayAchive)
    {
        return DALVEREX_BaseGameData.Instance.GuardianApplyRandomGuardian(dayAchive);
    } 
    
    public static bool DayRewardGuardianFrequent(out KeyValuePair<ManagerData.TYPE, int> guardian, int dayPassed)
    {
        return DALVEREX_BaseGameData.Instance.DayRewardGuardianFrequent(out guardian, dayPassed);
    }

    /// <summary>
    /// Rolls one random ability for a guardian given as (type, tier). The pair selects one column
    /// of the ability table: COMMON 1 uses 01, COMMON 2 uses 02, RARE 2, 3 and 4 use 03 to 05, and
    /// EPIC 4 and 5 use 06 and 07. Any other pair matches no column and gathers no candidates.
    /// </summary>
    public static void AbilityGuardianRandom(this KeyValuePair<ManagerData.TYPE, int> guardian,
        out KeyValuePair<ManagerData.TYPE_ABILITY, float> ability01)
    {
        var abilityConfig = DALVEREX_BaseGameData.Instance.listAbilitiesConfigGuardian;
        var listGrouByType = new List<KeyValuePair<ManagerData.TYPE_ABILITY, float>>();
        for (int i = 0; i < abilityConfig.Count; i++)
        {
            if (guardian.Key == ManagerData.TYPE.COMMON && guardian.Value == 1)
            {
                // A column max of 0 marks the ability as unavailable for that guardian, so it
                // never enters the candidate list. Otherwise a value is rolled between min and
                // max, and float Random.Range includes both ends.
                if (abilityConfig[i].max01 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min01, abilityConfig[i].max01);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
            else if (guardian.Key == ManagerData.TYPE.COMMON && guardian.Value == 2)
            {
                if (abilityConfig[i].max02 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min02, abilityConfig[i].max02);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
            else if (guardian.Key == ManagerData.TYPE.RARE && guardian.Value == 2)
            {
                if (abilityConfig[i].max03 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min03, abilityConfig[i].max03);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
            else if (guardian.Key == ManagerData.TYPE.RARE && guardian.Value == 3)
            {
                if (abilityConfig[i].max04 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min04, abilityConfig[i].max04);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
            else if (guardian.Key == ManagerData.TYPE.RARE && guardian.Value == 4)
            {
                if (abilityConfig[i].max05 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min05, abilityConfig[i].max05);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
            else if (guardian.Key == ManagerData.TYPE.EPIC && guardian.Value == 4)
            {
                if (abilityConfig[i].max06 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min06, abilityConfig[i].max06);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
            else if (guardian.Key == ManagerData.TYPE.EPIC && guardian.Value == 5)
            {
                if (abilityConfig[i].max07 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min07, abilityConfig[i].max07);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
        }
        
        
        // Picks one candidate uniformly, so every available ability has the same chance regardless
        // of its rolled value.
        ability01 = listGrouByType[UnityEngine.Random.Range(0, listGrouByType.Count)];
    } 
    
    
    /// <summary>
    /// Builds the candidates the same way as the single-ability overload, then draws two results.
    /// </summary>
    public static void AbilityGuardianRandom(this KeyValuePair<ManagerData.TYPE, int> guardian,
        out KeyValuePair<ManagerData.TYPE_ABILITY, float> ability01, out KeyValuePair<ManagerData.TYPE_ABILITY, float> ability02)
    {
        var abilityConfig = DALVEREX_BaseGameData.Instance.listAbilitiesConfigGuardian;
        var listGrouByType = new List<KeyValuePair<ManagerData.TYPE_ABILITY, float>>();
        for (int i = 0; i < abilityConfig.Count; i++)
        {
            if (guardian.Key == ManagerData.TYPE.COMMON && guardian.Value == 1)
            {
                if (abilityConfig[i].max01 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min01, abilityConfig[i].max01);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
            else if (guardian.Key == ManagerData.TYPE.COMMON && guardian.Value == 2)
            {
                if (abilityConfig[i].max02 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min02, abilityConfig[i].max02);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
            else if (guardian.Key == ManagerData.TYPE.RARE && guardian.Value == 2)
            {
                if (abilityConfig[i].max03 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min03, abilityConfig[i].max03);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
            else if (guardian.Key == ManagerData.TYPE.RARE && guardian.Value == 3)
            {
                if (abilityConfig[i].max04 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min04, abilityConfig[i].max04);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
            else if (guardian.Key == ManagerData.TYPE.RARE && guardian.Value == 4)
            {
                if (abilityConfig[i].max05 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min05, abilityConfig[i].max05);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
            else if (guardian.Key == ManagerData.TYPE.EPIC && guardian.Value == 4)
            {
                if (abilityConfig[i].max06 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min06, abilityConfig[i].max06);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
            else if (guardian.Key == ManagerData.TYPE.EPIC && guardian.Value == 5)
            {
                if (abilityConfig[i].max07 == 0) continue;
                var value = UnityEngine.Random.Range(abilityConfig[i].min07, abilityConfig[i].max07);
                listGrouByType.Add(new KeyValuePair<ManagerData.TYPE_ABILITY, float>(abilityConfig[i].typeAbility, value));
                continue;
            }
        }
        Debug.Log(listGrouByType.Count);
        // An empty candidate list is reported with the guardian type and tier before the draw.
        if (listGrouByType.Count == 0)
        {
            Debug.LogError("Don't have abilities config" + guardian.Key + guardian.Value);
        }
        ability01 = listGrouByType[UnityEngine.Random.Range(0, listGrouByType.Count)];
        // Removing the first pick means the second draw comes from the other entries. The removal
        // matches type and value together, which picks out the exact pair just drawn.
        listGrouByType.Remove(ability01);
        ability02 = listGrouByType[UnityEngine.Random.Range(0, listGrouByType.Count)];
    }
    
    public static float AbilityBaseSkilValue(ManagerData.TYPE_ABILITY typeAbility)
    {
        var listAbilities = DALVEREX_BaseGameData.Instance.listAbilitiesConfigGuardian;
        // Uses the first table row with this ability type, so the base value does not depend on
        // guardian type or tier.
        var abilityConfig = listAbilities.Find(x => x.typeAbility == typeAbility);
        return abilityConfig.baseValue;
    }
    
    public static double GetMineCost(int index)
    {
        // The mine methods below all index mineUnlockConfig directly by mine number, so cost,
        // bonuses, start turn and reset value for one mine come from the same row.
        return DALVEREX_BaseGameData.Instance.mineUnlockConfig[index].cost;
    } 
    
    public static float GetBonusCoinMine(int mine)
    {
        return DALVEREX_BaseGameData.Instance.mineUnlockConfig[mine].coinBonus;
    }
    
    public static float GetBonusExpMine(int mine) 
    {
        return DALVEREX_BaseGameData.Instance.mineUnlockConfig[mine].expBonus;
    } 
    
    public static int GetStartTurnMine(int mine)
    {
        return DALVEREX_BaseGameData.Instance.mineUnlockConfig[mine].turnStart;
    }
    
    public static float GetBonusResetValueMine(int mine)
    {
        return DALVEREX_BaseGameData.Instance.mineUnlockConfig[mine].resetValue;
    }

    public static DALVEREX_MissionData GetRewardMission(int index, out bool endMission)
    {
        var listMission = DALVEREX_BaseGameData.Instance.listMissionData;
        // An index at or past the end returns the last mission with endMission set, so the caller
        // can tell the chain is finished and still gets a valid entry: with 10 missions, index 10
        // returns listMission[9] and true.
        if (listMission.Count <= index)
        {
            endMission = true;
            return listMission[listMission.Count-1];
        }
        endMission = false;
        return listMission[index];
    }

    public static int GetTimeReset(this DALVEREX_BaseGameData.TypeADSPosition adsPosition)
    {
        // Multiplies the configured resetTime by 3600, hours to seconds, so a value of 24 gives
        // 86400. The entry used is the first one whose adsPosition matches.
        return DALVEREX_BaseGameData.Instance.adsLimitedData.Find(x => x.adsPosition == adsPosition).resetTime*3600;
    } 
    public static int GetLimitedAdsUse(this DALVEREX_BaseGameData.TypeADSPosition adsPosition)
    {
        return DALVEREX_BaseGameData.Instance.adsLimitedData.Find(x => x.adsPosition == adsPosition).limitedAds;
    }

    public static int GetCostNoelEvent()
    {
        return DALVEREX_BaseGameData.Instance.noelEventData.cost;
    }

}
