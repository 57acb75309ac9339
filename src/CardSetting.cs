/*
 * Rolls random stats for a guardian card. A star rating comes from the card type, then a base
 * control value is drawn from star and type, then a base health value from star, type and that
 * control value. Control must be set before health because the health roll takes it as input. The
 * static arrays are lookup tables kept beside the generator.
 */
using UnityEngine;

public class CardSetting
{
    public int star;
    public int controlBase;
    public int healthBase;

    public static int[] Star = { 1,2,2,3,4,4,5 };
    public static int[] maxLevel = { 10,20,20,30,40,40,50 };
    public static int[] maxValue = { 20,30,40,60,80,100,120 };
    public static int[] maxControl = { 10, 20, 20, 30, 40, 50, 60 };
    public static float[] EXP_GAIN = { 0.5f, 1, 1.5f, 2, 2.5f, 3 };

    /// <summary>
    /// Random.Range(0, 1000) returns 0–999. COMMON gives 2 stars for 501–999 (49.9%) and 1 star
    /// otherwise. RARE gives 2 stars below 600 (60%), 3 for 600–949 (35%) and 4 for 950–999 (5%).
    /// EPIC gives 4 below 800 (80%) and 5 otherwise. Any other type leaves star at its default 0
    /// before the stat rolls.
    /// </summary>
    public static CardSetting GenerateData(ManagerData.TYPE type)
    {
        CardSetting setting = new CardSetting();
        switch (type)
        {
            case ManagerData.TYPE.COMMON:
                int commonRoll = Random.Range(0, 1000);
                if (commonRoll > 500)
                    setting.star = 2;
                else
                    setting.star = 1;
                break;
            case ManagerData.TYPE.RARE:
                int rareRoll = Random.Range(0, 1000);
                if (rareRoll < 600)
                    setting.star = 2;
                else if (rareRoll < 950)
                    setting.star = 3;
                else
                    setting.star = 4;
                break;
            case ManagerData.TYPE.EPIC:
                int epicRoll = Random.Range(0, 1000);
                if (epicRoll < 800)
                    setting.star = 4;
                else
                    setting.star = 5;
                break;
        }
        setting.controlBase = setting.star.RandomGuardianControlValue(type);
        setting.healthBase = setting.star.RandomGuardianHpValue(type, setting.controlBase);
        return setting;
    }

    /// <summary>
    /// Takes the given star as is, with no roll, then rolls control and health in the same order as
    /// the other overload.
    /// </summary>
    public static CardSetting GenerateData(ManagerData.TYPE type,int star)
    {
        CardSetting setting = new CardSetting();
        setting.star = star;
        setting.controlBase = setting.star.RandomGuardianControlValue(type);
        setting.healthBase = setting.star.RandomGuardianHpValue(type, setting.controlBase);
        return setting;
    }
}
