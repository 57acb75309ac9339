/*
 * Keeps one room's upgrade progress and the economy numbers derived from it, saving the upgrade
 * count and level in int prefs keyed by room index. Init reads the saved values.
 * CheckMultipleUpgradeValue and UpdateStats then derive per-second income, cycle time and coin
 * value from the upgrade count through DALVEREX_FormulaSystem. Upgrade and Reset change the count,
 * recompute the stats, fire the optional change callback and save. Price queries pass the room
 * index and current count to Constant, and CalculateUpgradePrice also records the batch size in
 * maxUpgrade.
 */
using UnityEngine;

public class RoomData
{
    public string roomName;
    public double coinValue;
    public double upgradePriceMulti;
    public double vangPerSecond;
    public int maxUpgrade;
    private double base_coinIncome;
    /// <summary>
    /// Count of upgrades bought. It starts at 1 when nothing is saved, and every income, time and
    /// price formula reads it.
    /// </summary>
    private int upgradeTime;
    private int unlockTime;
    /// <summary>
    /// Tier derived from upgradeTime in Upgrade, capped at 5.
    /// </summary>
    private int upgradeLevel;
    private float coinTime;
    private System.Action OnChangeStats;
    public int UpgradeLevel { get { return upgradeLevel; } }
    int roomIndex;

    public int GetUpgradeTime()
    {
        return upgradeTime;
    }

    public int GetUnlockTime()
    {
        return Constant.GetRoomUnlockTime(roomIndex);
    }

    public float GetCoinTime()
    {
        return coinTime;
    }

    public void Init(int index,System.Action onchangeStats = null)
    {
        roomIndex = index;
        // roomIndex must be set before this, because the pref keys and every formula call use it.
        Read();
        CheckMultipleUpgradeValue();
        UpdateStats();
        // Assigned after UpdateStats, so initialisation never fires the callback.
        OnChangeStats = onchangeStats;
    }


    void CheckMultipleUpgradeValue()
    {
        vangPerSecond = DALVEREX_FormulaSystem.EconomyIncomeGenerator(roomIndex, upgradeTime);
        coinTime = DALVEREX_FormulaSystem.EcomnomyTimeGenerator(roomIndex, upgradeTime);
    }

    /// <summary>
    /// Static, so a locked room's price can be read without an instance. The base cost is scaled by
    /// the UPGRADE_DISCOUNT skill factor: a base of 1000 with a factor of 0.9 gives 900.
    /// </summary>
    public static double GetUnlockPrice(int index)
    {
        double value = DALVEREX_BaseGameDataMethodExtension.GeneratorUnlockCost(index);
        float discount=Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.UPGRADE_DISCOUNT);
        value *= discount;
        return value;
    }

    /// <summary>
    /// Recomputes vangPerSecond and multiplies it by the stored cycle time, giving the coins earned
    /// per cycle: 4 per second over a 2.5 second cycle gives 10.
    /// </summary>
    public double GetIncomeValue()
    {
        vangPerSecond = DALVEREX_FormulaSystem.EconomyIncomeGenerator(roomIndex, upgradeTime);
        return vangPerSecond * coinTime;
    }

    void UpdateStats()
    {
        // coinTime must be refreshed first, because GetIncomeValue multiplies by it.
        CheckMultipleUpgradeValue();
        coinValue = GetIncomeValue();

        if (OnChangeStats != null)
        {
            OnChangeStats();
        }
    }

    public void Upgrade(int time = 1)
    {
        upgradeTime += time;
        // One level per 100 upgrades, capped at 5: a count of 250 gives level 2, and 700 gives 5.
        upgradeLevel = Mathf.Min(5, upgradeTime / 100);
        UpdateStats();
        // Saved after recomputing, so the prefs hold the new count and level. An analytics event
        // then logs the room and the count.
        Save();
        Constant.LogFirebaseEvent("upgrade_room",new Firebase.Analytics.Parameter("room", roomIndex), new Firebase.Analytics.Parameter("upgrade_time", upgradeTime));
    }

    /// <summary>
    /// Prices the batch selected in GameManager.instance.UpgradeType and, as a side effect, sets
    /// maxUpgrade to the batch size.
    /// </summary>
    public double CalculateUpgradePrice(GameManager.UPGRADE_TYPE pType)
    {
        double price=0;
        switch (GameManager.instance.UpgradeType)
        {
            case GameManager.UPGRADE_TYPE.X1:
                price = GetCurrentUpgrade();
                maxUpgrade = 1;
                break;
            case GameManager.UPGRADE_TYPE.X10:
                price = GetUpgradePrice(10);
                maxUpgrade = 10;
                break;
            case GameManager.UPGRADE_TYPE.X50:
                price = GetUpgradePrice(50);
                maxUpgrade = 50;
                break;
            case GameManager.UPGRADE_TYPE.MAX:
                // For MAX the count comes from Constant.GetMaxUpgradeTime. At least one upgrade is
                // priced, so a count of 0 quotes the single next upgrade while maxUpgrade stays 0.
                maxUpgrade = GetMaxUpgrade();
                price = GetUpgradePrice(Mathf.Max(maxUpgrade, 1));
                break;
        }
        return price;
    }

    public double GetCurrentUpgrade()
    {
        double cost =Constant.GetRoomCurrentUpgradeCost(roomIndex, upgradeTime);
        return cost;
    }

    public double GetUpgradePrice(int time)
    {
        double cost =Constant.GetRoomCurrentUpgradeCost(roomIndex, upgradeTime, time);
        return cost;
    }

    public int GetMaxUpgrade()
    {
        return Constant.GetMaxUpgradeTime(roomIndex, upgradeTime);
    }

    void Read()
    {
        // Missing prefs default to count 1 and level 0, the same values Reset writes.
        upgradeTime = Constant.GetIntPref("RoomUpgradeTime_"+roomIndex,1);
        upgradeLevel =Constant.GetIntPref("RoomLevelUpgrade_" + roomIndex, 0);
    }

    public void Reset()
    {
        upgradeTime = 1;
        upgradeLevel = 0;
        // Saved before UpdateStats, so the callback runs after the reset values are already
        // stored.
        Save();
        UpdateStats();
    }
    void Save()
    {
        Constant.SetIntPref("RoomUpgradeTime_" + roomIndex, upgradeTime);
        Constant.SetIntPref("RoomLevelUpgrade_" + roomIndex, upgradeLevel);
    }
}
