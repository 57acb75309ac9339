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

    public static CardSetting GenerateData(ManagerData.TYPE type)
    {
        CardSetting newD = new CardSetting();
        switch (type)
        {
            case ManagerData.TYPE.COMMON:
                int rrr = Random.Range(0, 1000);
                if (rrr > 500)
                    newD.star = 2;
                else
                    newD.star = 1;
                break;
            case ManagerData.TYPE.RARE:
                int rr = Random.Range(0, 1000);
                if (rr < 600)
                    newD.star = 2;
                else if (rr < 950)
                    newD.star = 3;
                else
                    newD.star = 4;
                break;
            case ManagerData.TYPE.EPIC:
                int rrran = Random.Range(0, 1000);
                if (rrran < 800)
                    newD.star = 4;
                else
                    newD.star = 5;
                break;
        }
        newD.controlBase = newD.star.RandomGuardianControlValue(type);
        newD.healthBase = newD.star.RandomGuardianHpValue(type, newD.controlBase);
        return newD;
    }

    public static CardSetting GenerateData(ManagerData.TYPE type,int star)
    {
        CardSetting newD = new CardSetting();
        newD.star = star;
        newD.controlBase = newD.star.RandomGuardianControlValue(type);
        newD.healthBase = newD.star.RandomGuardianHpValue(type, newD.controlBase);
        return newD;
    }
}
