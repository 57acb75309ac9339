using System;
using UnityEngine;

public static class DALVEREX_FormulaSystem
{
    private static readonly float maxControl = 798;

    #region Tạo Coin

    /// <summary>
    /// Tổng Coin Tạo được trên mỗi lần chạy máy
    /// </summary>
    public static double EconomyIncomeGenerator(int index, int currentUpgrade)
    {
        double currentBaseIncome = DALVEREX_BaseGameDataMethodExtension.GeneratorBaseIncome(index);
        return currentUpgrade * currentBaseIncome * DALVEREX_BaseGameDataMethodExtension.GeneratorBonusMutiple(index, currentUpgrade);
    }

    /// <summary>
    /// thời gian Tạo mổi vòng
    /// </summary>
    public static float EcomnomyTimeGenerator(int index, int currentUpgrade)
    {
        return Mathf.Max(1f, DALVEREX_BaseGameDataMethodExtension.GeneratorWorkingTime(index) / (float)DALVEREX_BaseGameDataMethodExtension.GeneratorBonusMutiple(index, currentUpgrade));
    }

    #endregion Tạo Coin

    #region Cách tính giá nâng cấp

    public static double EconomyUpgradeCostValue(this int index, int level)
    {
        double baseCost = DALVEREX_BaseGameDataMethodExtension.GeneratorBaseCost(index);
        float factor = DALVEREX_BaseGameDataMethodExtension.GeneratorCostMultFactor(index);
        float increment = DALVEREX_BaseGameDataMethodExtension.GeneratorCostMultInc(index);
        float mutipleCost = MutipleCostInc(factor, increment, Mathf.FloorToInt(((level - 1) / 100f)));
        return EconomyUpgradeCostValue(baseCost, mutipleCost, level);
    }

    public static double EconomyMutipleUpgradeCost(this int index, int currentLevel, int newLevel)
    {
        if (newLevel <= currentLevel) return -1;
        double baseCost = DALVEREX_BaseGameDataMethodExtension.GeneratorBaseCost(index);
        float factor = DALVEREX_BaseGameDataMethodExtension.GeneratorCostMultFactor(index);
        float increment = DALVEREX_BaseGameDataMethodExtension.GeneratorCostMultInc(index);
        double value = TotalCost(baseCost, factor, increment, newLevel) - TotalCost(baseCost, factor, increment, currentLevel);
        if (value <= 0)
        {
            Debug.LogError($"{index} {currentLevel} {newLevel}");
            return -1;
        }
        else
        {
            return value;
        }
    }

    public static int EconomyMaxNumberUpgrade(int index, int level, double totalCoin)
    {
        double baseCost = DALVEREX_BaseGameDataMethodExtension.GeneratorBaseCost(index);
        float factor = DALVEREX_BaseGameDataMethodExtension.GeneratorCostMultFactor(index);
        float increment = DALVEREX_BaseGameDataMethodExtension.GeneratorCostMultInc(index);
        return Math.Max(1, EconomyCaculateMaxUpgrade(baseCost, factor, increment, totalCoin, level));
    }

    #endregion Cách tính giá nâng cấp

    #region Cách tính giá nâng cấp theo các công thức

    public static double EconomyUpgradeCostValue(double baseCost, float mutipleCost, int level)
    {
        if (level <= 0)
        {
            Debug.LogError($"Upgrade Zero!");
            return -1;
        }
        return baseCost * Math.Pow(mutipleCost, level);
    }

    /// <summary>
    /// Tính số cấp nâng cấp tối đa để đủ giá
    /// </summary>
    public static int EconomyCaculateMaxUpgrade(double baseCost, float mutipleCost, float mutipleInc, double totalCoin, int curentLevel)
    {
        totalCoin += TotalCost(baseCost, mutipleCost, mutipleInc, curentLevel);
        return EconomyCaculateMaxUpgrade(baseCost, mutipleCost, mutipleInc, totalCoin) - curentLevel;
    }

    /// <summary>
    /// Tính số cấp nâng cấp tối đa từ level hiện tại để đủ giá
    /// </summary>
    public static int EconomyCaculateMaxUpgrade(double baseCost, float mutipleCost, float mutipleInc, double totalCoin)
    {
        int result;
        int currentTier = 0;
        double totalCost = 0;
        do
        {
            //Cách tính công thức nghiệm cấp thứ n dựa trên cấp thứ n-1
            //Ax^n=Ax^(n-1) * (m^x-1) / (m-1)
            // => m^x = (Ax^n * (m-1)/x^(n-1) + 1)
            // => x = log(A * x^n * (m - 1) / (m * x^(n - 1)) + 1, m)
            float mutipleCostInCurentTier = MutipleCostInc(mutipleCost, mutipleInc, currentTier);
            double totalCostTetation = totalCoin + TotalCostNatureFormula(baseCost, mutipleCostInCurentTier, currentTier * 100) - totalCost;
            result = (int)Math.Floor(Math.Log(totalCostTetation * (mutipleCostInCurentTier - 1) / (mutipleCostInCurentTier * baseCost) + 1, mutipleCostInCurentTier));
            totalCost += TotalCostNatureFormula(baseCost, mutipleCostInCurentTier, (currentTier + 1) * 100) - TotalCostNatureFormula(baseCost, mutipleCostInCurentTier, currentTier * 100);
            currentTier++;
        } while (result > currentTier * 100);
        return result;
    }
    /// <summary>
    /// Tính số cấp nâng cấp tối đa từ place holder 1 chạy đến đủ giá
    /// </summary>
    public static int EconomyCaculateMaxUpgradeLoop(double baseCost, float mutipleCost, float mutipleInc, double totalCoin)
    {
        int result = 1;
        int returnValue = 0;
        while (totalCoin > 0)
        {
            float mutipleCostInCurentTier = MutipleCostInc(mutipleCost, mutipleInc, Mathf.FloorToInt((result - 1) / 100));
            totalCoin -= EconomyUpgradeCostValue(baseCost, mutipleCostInCurentTier, result);
            if (totalCoin > 0)
            {
                returnValue += 1;
                result++;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Công thức số tiền nhân tăng lên mỗi 100 cấp.
    /// </summary>
    public static float MutipleCostInc(float mutipleCost, float mutipleInc, int tier)
    {
        return mutipleInc * Mathf.Pow(tier, 1.9f) + mutipleCost;
    }

    /// <summary>
    /// Tổng tiền đã bỏ vào nâng cấp từ place holder 1 đến levelUpgrade
    /// </summary>
    public static double TotalCost(double baseCost, float mutipleCost, float mutipleInc, int levelUpgrade)
    {
        if (levelUpgrade <= 0) return 0;
        double result = 0;
        int fromLevel = levelUpgrade - 1;
        int fromTier = Mathf.FloorToInt((fromLevel - 1) / 100);
        for (int tier = fromTier; tier >= 0; tier--)
        {
            float mutipleCostInCurentTier = MutipleCostInc(mutipleCost, mutipleInc, tier);
            result += TotalCostNatureFormula(baseCost, mutipleCostInCurentTier, fromLevel) - TotalCostNatureFormula(baseCost, mutipleCostInCurentTier, tier * 100);
            fromLevel = tier * 100;
        }
        return result;
    }

    /// <summary>
    /// Tổng tiền đã bỏ vào nâng cấp từ place holder 1 đến levelUpgrade bằng vòng lặp
    /// </summary>
    public static double TotalCostLoop(double baseCost, float mutipleCost, float mutipleInc, int levelUpgrade)
    {
        double result = 0;
        for (int i = 1; i <= levelUpgrade - 1; i++)
        {
            float mutipleCostInCurentTier = MutipleCostInc(mutipleCost, mutipleInc, Mathf.FloorToInt((i - 1) / 100));
            result += EconomyUpgradeCostValue(baseCost, mutipleCostInCurentTier, i);
        }
        return result;
    }

    /// <summary>
    /// Công thức tổng tiền bỏ ra đến level thì dùng công thức cấp số nhân tổng của số hạng được chừa biến tier cho việc tăng sau 100 level
    /// </summary>
    public static double TotalCostNatureFormula(double baseCost, float mutipleCost, int level)
    {
        if (level <= 0) return 0;
        return baseCost * (Math.Pow(mutipleCost, level) - 1) * mutipleCost / (mutipleCost - 1);
    }

    /// <summary>
    /// Tổng tiền đã bỏ vào nâng cấp từ place holder 1 đến levelUpgrade bằng vòng lặp
    /// </summary>
    public static double TotalCostNatureLoopCaculate(double baseCost, float mutipleCost, int level)
    {
        double result = 0;
        for (int i = 1; i <= level; i++)
        {
            result += EconomyUpgradeCostValue(baseCost, mutipleCost, i);
        }
        return result;
    }

    #endregion Cách tính giá theo các công thức

    #region Canh giữ

    /// <summary>
    /// control giá trị chỉ số của Safe Room
    /// </summary>
    public static int GuardianControlValue(int level, float randomControlValue, int tier)
    {
        float control =
                    Mathf.Pow(randomControlValue, 1.8f) +
                    level * Mathf.Pow(tier, 1.2f) +
                    Mathf.Pow(Mathf.FloorToInt(level / 10), 3f);
        return Mathf.FloorToInt(control);
    }

    /// <summary>
    /// control giá trị HP của Safe Room
    /// </summary>
    public static int GuardianHpValue(int level, float randomHp, int tier)
    {
        return Mathf.FloorToInt(Mathf.FloorToInt(
                    Mathf.Pow(randomHp, 1.75f) +
                    level * Mathf.Pow(tier, 1.1f) +
                    Mathf.Pow(Mathf.FloorToInt(level / 10), 3f)) * 9 / 10) * 10; // Chỉ chừa 3 chữ số
    }

    /// <summary>
    /// Độ hài lòng mà nó mang lại (độ mệt mỏi) tùy thuộc vào level và độ hoàn thiện của level thì nó sẽ tăng giảm, tăng khi trình độ gần bằng hoặc hơn ở tầng đó giảm khi trình độ ở tầng thấp hơn
    /// </summary>
    public static int GuardianNexLevelExp(int level)
    {
        return Mathf.FloorToInt(5 * Mathf.Pow(level, 2.6f) + Mathf.FloorToInt((level - 1) / 10) * Mathf.Pow(level, 2.7f));
    }

    /// <summary>
    /// Độ hài lòng mà nó mang lại (độ mệt mỏi) tùy thuộc vào level và độ hoàn thiện của level thì nó sẽ tăng giảm, tăng khi trình độ gần bằng hoặc hơn ở tầng đó giảm khi trình độ ở tầng thấp hơn
    /// </summary>
    public static int GuardianNexLevelExpTier(int level, int tier)
    {
        return Mathf.FloorToInt(5 * Mathf.Pow(level, 1.9f) + Mathf.FloorToInt((level - 1) / 10) * Mathf.Pow(level, 2.4f)) * tier;
    }

    #endregion Canh giữ

    #region Happy Mode Skill

    /// <summary>
    /// Số lượng Coin random theo tỷ lệ, cấp tư tĩnh bình thường * mutiple của tỷ lệ arr
    /// </summary>
    public static int HappyModeCoinRandomValue(int controlValue)
    {
        float randomValue;
        int returnValue = 1;
        //số lần random
        randomValue = UnityEngine.Random.Range(0f, 1f);
        for (int i = 1; i <= 5; i++)
        {
            if (randomValue < RateRandomValueCoin(controlValue, i))
            {
                returnValue++;
            }
        }

        return controlValue == 0 ? 1 : returnValue;
    }

    private static float RateRandomValueCoin(int controlValue, int numberCoin)
    {
        return controlValue < maxControl * (numberCoin - 1) / 6 ? 0 : (controlValue + (maxControl * numberCoin / 6 - controlValue) / 10) / (maxControl * numberCoin / 6);
    }

    public static float RateFillUpHappyModePerSecond(int generatorIndex, int generatorTier, int guardianTier)
    {
        float deltaTier = guardianTier - generatorTier;
        if (deltaTier < 0) return 0;
        else if (guardianTier == 0) return 0;

        var baseIncreaseRatePerSecond = DALVEREX_BaseGameDataMethodExtension.HappyModeIncreaseRate(generatorTier);
        var rateValue = DALVEREX_BaseGameDataMethodExtension.HappyModeValueGenerator(generatorIndex);
        return (baseIncreaseRatePerSecond + baseIncreaseRatePerSecond * deltaTier * (4 - generatorTier) / 10) / Mathf.Pow(1.11f, rateValue - 1);
    }

    #endregion Happy Mode Skill

    #region Event Day

    /// <summary>
    /// Số thùng rác ngày nay = tổng ngày đã đến - tổng ngày trước đó
    /// </summary>
    public static int DayEventTimeNextDay(this int day)
    {
        if (day < 0)
        {
            Debug.LogError($"Day zero !!");
            return 0;
        }
        else
        {
            return DayEventTimeTotalReachDay(day) - DayEventTimeTotalReachDay(day - 1);
        }
    }

    /// <summary>
    /// Số thùng rác ngày đã qua đến được
    /// </summary>
    static int DayEventTimeTotalReachDay(int day)
    {
        if (day < 0) return 0;
        return (int)((day + Mathf.Pow(Mathf.FloorToInt(day / 5), 3) * 2 + Mathf.FloorToInt((day - 1) / 5) * 8) * 60f);
    }

    /// <summary>
    /// Số lượng Monster tấn công
    /// </summary>
    public static int DayEventMonsterAttack(this int day, int mine)
    {
        var mineData = DALVEREX_BaseGameData.Instance.mineUnlockConfig[mine];
        int turnStart = mineData.turnStart;
        day += turnStart;
        float value = day;
        float multiple = 150;
        int timeMultiple = day % 5 == 0 ? 1 : 0;
        return Mathf.FloorToInt((value * Mathf.Pow(multiple, timeMultiple)) / 20
            + day * 5 * Mathf.FloorToInt(day / 5)
             + Mathf.Pow(day, 1.5f));
    }

    /// <summary>
    /// Số lượng Hp Monster có
    /// </summary>
    public static int DayEventMonsterHp(this int day, int mine)
    {
        var mineData = DALVEREX_BaseGameData.Instance.mineUnlockConfig[mine];
        int turnStart = mineData.turnStart;
        day += turnStart;


        float value = day * 6;
        float multiple = 150;
        int timeMultiple = day % 5 == 0 ? 1 : 0;
        return Mathf.FloorToInt((value * Mathf.Pow(multiple, timeMultiple)
            + day * 10 * Mathf.FloorToInt(day / 5)
             + Mathf.Pow(day, 2.1f) * 20) / 1.5f) + day * 100;
    }

    public static int DayEventBonusGemFirstClear(int day)
    {
        return Mathf.FloorToInt(((day % 5 == 0 ? 5 * Mathf.FloorToInt(day / 5)
            : (Mathf.FloorToInt(day / 5) + 1) * 2) / 1.5f));
    }

    public static int DayEventBonusGemFrequentClear(int day)
    {
        return Mathf.FloorToInt(day % 5 == 0 ? 1.5f * Mathf.FloorToInt(day / 5) + 1 : 0);
    }

    /// <summary>
    /// Rank Bonus = theo day
    /// </summary>
    public static int DayEventBonusExpValue(int day)
    {
        //Tăng số EXP tương đương.
        float value = Mathf.Pow(day, 1.1f) * 50f;
        float multiple = Mathf.Pow(day, 1.9f);
        int timeMultiple = day % 5 == 0 ? 1 : 0;
        return Mathf.FloorToInt(value + multiple * timeMultiple * 10f);
    }

    public static double DayEventBonusCoinValue(int day, double currentIncome, int mine)
    {
        //Tăng số Income tương đương.
        double value = currentIncome * DALVEREX_BaseGameDataMethodExtension.GetBonusCoinMine(mine);
        double multiple = DayEventTimeTotalReachDay(day) / 3f;
        int timeMultiple = day % 5 == 0 ? 1 : 0;
        return (value
            * ((multiple)
            + timeMultiple * 5 * DayEventTimeTotalReachDay(day) * Math.Pow(1.005, Mathf.FloorToInt(day / 5f)))) / 1.5d;
    }

    public static int DayEventBonusExpValue(int day, int mine)
    {
        //Tăng số EXP tương đương.
        float value = Mathf.Pow(day, 1.1f) * 50f;
        float multiple = Mathf.Pow(day, 1.8f);
        int timeMultiple = day % 5 == 0 ? 1 : 0;
        return Mathf.FloorToInt((value + multiple * timeMultiple * 10f) * DALVEREX_BaseGameDataMethodExtension.GetBonusExpMine(mine));
    }

    /// <summary>
    /// ResetValue :Là số lượng giá trị nhận được trong từng ngày, Mỗi thùng rác 10 phút 1 lần, mỗi 5 ngày dùng hết 1 thùng rác phải chế mới.
    /// </summary>
    /// <param name="day"></param>
    public static double DayEventBonusResetValue(int day, int mine)
    {
        //Hỗ trợ Reset bằng số lượng tiền và Gem.
        return Mathf.FloorToInt(DayEventTimeNextDay(day) / 5 / 10) * 3 * (Mathf.FloorToInt(day / 5) + 1) * DALVEREX_BaseGameDataMethodExtension.GetBonusResetValueMine(mine);
    }

    #endregion Event Day

    #region ResetSystem

    public static int ResetSystemTotalValueReset(int totalPrisonerAllRoom, int numberDayPassed)
    {
        return Mathf.FloorToInt((totalPrisonerAllRoom * (numberDayPassed / 2f) * Mathf.Pow((Mathf.FloorToInt(numberDayPassed / 5) + 1), 1.05f)) / 300f);
    }

    public static int ResetSystemTotalValueReset(this int totalPrisonerAllRoom)
    {
        return Mathf.FloorToInt(totalPrisonerAllRoom / 10);
    }

    /// <summary>
    /// ResetLevelValue :Số lượng giá trị nhận được mỗi level generator
    /// </summary>
    /// <param name="indexGenerator"></param>
    /// <param name="levelUpgrade"></param>
    public static int ResetSystemGeneratorTotalPrisoner(int indexGenerator, int levelUpgrade)
    {
        int baseValue = DALVEREX_BaseGameDataMethodExtension.GeneratorBaseValue(indexGenerator);
        int upgradeValue = DALVEREX_BaseGameDataMethodExtension.GeneratorUpgradeValue(indexGenerator);
        int promotionValue = DALVEREX_BaseGameDataMethodExtension.GeneratorPromotionValue(indexGenerator);
        int fromTier = Mathf.FloorToInt(levelUpgrade / 100);
        int result = 0;
        for (int tier = fromTier; tier >= 0; tier--)
        {
            result += Mathf.FloorToInt(
                baseValue * Mathf.Pow(promotionValue, tier)
                + Mathf.Min(levelUpgrade - (tier * 100), 100) * baseValue * Mathf.Pow(promotionValue, tier) * upgradeValue / 100
                );
        }
        return result;
    }

    public static int ResetSystemGeneratorUpgradePrisonerBonus(int indexGenerator, int curentLevel, int newLevel)
    {
        return (ResetSystemGeneratorTotalPrisoner(indexGenerator, newLevel) - ResetSystemGeneratorTotalPrisoner(indexGenerator, curentLevel));
    }

    public static int ResetSystemGeneratorUnlockPrisonerNumber(int indexGenerator)
    {
        return DALVEREX_BaseGameDataMethodExtension.GeneratorBaseValue(indexGenerator);
    }

    #endregion ResetSystem

    #region Skill Formula

    #region SkillProductOnline

    /// <summary>
    /// Giá nâng cấp kỹ năng thu nhập online
    /// </summary>
    public static float CostSkillUpgradeProductOnline(this int level)
    {
        return level == 1 ? 5 : 250f * level;
    }

    public static float ValueSkillUpgradeProducOnline(this int level)
    {
        return 25 * Mathf.Pow(Mathf.FloorToInt(level / 5), 2) + 100 + (level * 10);
    }

    #endregion SkillProductOnline

    #region SkillDiscount

    /// <summary>
    /// Giá nâng cấp kỹ năng giảm giá nâng cấp
    /// </summary>
    public static float CostSkillDiscountUpgradeCost(this int level)
    {
        return 500 * level * level;
    }

    public static float ValueSkillDiscountUpgradeCost(this int level)
    {
        if (level == 0) return 100;
        return 100 / Mathf.Pow(2, level);
    }

    #endregion SkillDiscount

    #region SkillOfflineProductCapacity

    public static float CostSkillUpgradeProfuctOffline(this int level)
    {
        return 500f * level;
    }

    public static float ValueSKillUpgradeProductOffline(this int level)
    {
        return 25 * Mathf.Pow(Mathf.FloorToInt(level / 5), 2) + 100 + (level * 10);
    }

    #endregion SkillOfflineProductCapacity

    #region SkillOfflineProductTime

    public static float CostSkillOfflineTime(this int level)
    {
        return Mathf.Pow(level, 2) * 500;
    }

    public static int ValueSkillOfflineTime(this int level)
    {
        return DALVEREX_BaseGameDataMethodExtension.GetOfflineTimeBase() + level;
    }

    #endregion SkillOfflineProductTime

    #region SkillHappyTimeCoinValue

    public static float CostSkillHappyTimeCoinValue(this int level)
    {
        return level * 250f;
    }

    public static float ValueSkillHappyTimeCoinValue(this int level)
    {
        return level * 0.1f * 100 + 100;
    }

    #endregion SkillHappyTimeCoinValue

    #region SkillProfductClick

    public static float CostSkillTapDamage(this int level)
    {
        return level * 1500;
    }

    public static float ValueSkillTapDamage(this int level)
    {
        return level * 20 + 100;
    }

    #endregion SkillProfductClick

    #region SkillDamageManager

    public static float CostSkillDamageManager(this int level)
    {
        return Mathf.FloorToInt(level * 500f * Mathf.Pow(1.05f, level - 1) / 2f);
    }

    public static float ValueSKillDamageManager(this int level)
    {
        return level * 5 + 100;
    }

    #endregion SkillDamageManager

    #region SkillHpManage

    public static float CostSkillHpManager(this int level)
    {
        return level * 250;
    }

    public static float ValueSkillHpManager(this int level)
    {
        return level * 5 + 100;
    }

    #endregion SkillHpManage

    #region IncPrisonValue

    public static float CostSkillIncPrisonValue(this int level)
    {
        return level * level * 5000;
    }

    public static float ValueSKillIncPrisonValue(this int level)
    {
        return 100 + level * 100 * 0.1f;
    }

    #endregion IncPrisonValue

    #region GiftCoin

    public static double GiftCoinReward(int index, double currentIncomeRoom)
    {
        return DALVEREX_BaseGameData.Instance.baseData.bonusRewardPrisonReuqireList[index].mutipleIncome * currentIncomeRoom;
    }

    public static float GiftDisappearReward(int index)
    {
        return DALVEREX_BaseGameDataMethodExtension.GiftPercentageBonus(index) / 2f;
    }

    public static bool CanRequestGift()
    {
        return UnityEngine.Random.Range(0, 100) < 10;
    }

    #endregion GiftCoin

    #region noelevent
    public static int GetRewardNoel(int turn)
    {
        int bossValue = DALVEREX_BaseGameData.Instance.noelEventData.bossValue;
        int monsterValue = DALVEREX_BaseGameData.Instance.noelEventData.monsterValue;
        return turn % 5 == 0 ? bossValue * Mathf.FloorToInt(turn / 5) : monsterValue * (Mathf.FloorToInt(turn / 5) + 1);
    }
    #endregion

    #endregion Skill Formula
}
