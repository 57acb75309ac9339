/*
 * Shows the victory popup for a finished day and prepares its rewards. Init works out the coin,
 * huychuong, gem and guardian rewards, treating a first clear (pDay beyond the stored max day)
 * differently from a repeat clear. It also grants experience to managers placed in rooms, lays out
 * the ad button, logs analytics and advances missions. The rewards wait in fields until the player
 * picks OnOpen, or OnOpenX2 through a rewarded video. Both hand the same values to
 * popupChestOpen.InitDayReward and differ only in the doubling flag and the events they log.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class PopupWin : PopupLose
{
    double vangValue;
    double huychuongValue;
    int gem;
    int card;
    List<KeyValuePair<ManagerData.TYPE, int>> rewardList;
    KeyValuePair<ManagerData.TYPE, int> aManager;
    public Text textExp;

    public GameObject btOpen;
    public GameObject btOpenAds;
    public override void Init(int pDay)
    {
        base.Init(pDay);
        // The list is created once and cleared on every Init, so rewards from an earlier day do
        // not carry over.
        if (rewardList == null)
        {
            rewardList = new List<KeyValuePair<ManagerData.TYPE, int>>();
        }
        rewardList.Clear();

        vangValue = DALVEREX_FormulaSystem.DayEventBonusCoinValue(pDay
            , GameManager.instance.GetCurrentMineIncome(),
            GameManager.CurrentMineIndex);
        huychuongValue = DALVEREX_FormulaSystem.DayEventBonusResetValue(pDay, GameManager.CurrentMineIndex);
        // Reads the per-mine key first and falls back to the global MaxDay key when it is absent;
        // only the global key is written below.
        int maxDay = Constant.GetIntPref($"MaxDay_{GameManager.CurrentMineIndex}",Constant.GetIntPref("MaxDay", 0));
        // Example: a stored max day of 4 with pDay 5 takes the first-clear branch (first-clear gem
        // formula, guardian rewards filled into rewardList, card 1, MaxDay saved as 5); pDay 3 or
        // 4 takes the repeat branch.
        if (maxDay < pDay)
        {
            maxDay = pDay;
            gem = DALVEREX_FormulaSystem.DayEventBonusGemFirstClear(pDay);

            DALVEREX_BaseGameDataMethodExtension.DayEventGuardianReward(pDay,rewardList);

            card = 1;
            
            Constant.SetIntPref("MaxDay", maxDay);

            Constant.LogUserProperty("max_day", maxDay.ToString());
        }
        else
        {

            gem = DALVEREX_FormulaSystem.DayEventBonusGemFrequentClear(pDay);
            // On a repeat clear, at most one guardian reward is added, and only when
            // DayRewardGuardianFrequent reports one.
            bool hasGuardian = DALVEREX_BaseGameDataMethodExtension.DayRewardGuardianFrequent(out aManager, pDay);
            if (hasGuardian)
            {
                rewardList.Add(aManager);
            }
            card = 0;
        }
        SoundManager.PlaySound("victory");
        int exp = DALVEREX_FormulaSystem.DayEventBonusExpValue(pDay, GameManager.CurrentMineIndex);
        textExp.text = "Manager exp: <color=\"green\">+" + exp + "</color>";
        // Only managers assigned to a room (roomIndex other than -1) gain the experience.
        for (int i = 0; i < GameData.GetInstance().listManagerData.listManager.Count; i++)
        {
            ManagerData manager = GameData.GetInstance().listManagerData.listManager[i];
            if (manager.roomIndex != -1)
            {
                manager.GainExpValue(exp);
            }
        }

        // With no ad ready, the ad button is hidden and the open button moves to x 0; with an ad
        // ready, the open button shifts to x 95 to make room.
        if (!AdManager.IsReady())
        {
            btOpenAds.SetActive(false);
            btOpen.transform.localPosition = new Vector3(0,
                btOpen.transform.localPosition.y, 0);
        }
        else
        {
            btOpenAds.SetActive(true);
            btOpen.transform.localPosition = new Vector3(95,
                btOpen.transform.localPosition.y, 0);   
        }
        
        
        Constant.LogFirebaseEvent("day", new Parameter[] {
            new Parameter("day_number", pDay),
            new Parameter("status", 1)
        });

        Firebase.Analytics.Parameter[] parameter1 = new Firebase.Analytics.Parameter[] {
            new Firebase.Analytics.Parameter("screen", "mine"),
            new Firebase.Analytics.Parameter("ui", "victory"),
            new Firebase.Analytics.Parameter("first_seasion", Splash.session < 2? 1 : 0)
        };
        Constant.LogFirebaseEvent("seasion_action", parameter1);

        GameManager.instance.dayStatus = 1;
        BoostManager._instance.EndBoostDamage();
        
        // When isTutMonster is false, the monster tutorial is ended and StartChicken is called
        // with 80.
        if (!GameManager.instance.tutorialView.isTutMonster)
        {
            GameManager.instance.tutorialView.EndTutMonster();
            BoostManager._instance.StartChicken(80);
        }

        Mission.FightBoss(GameManager.CurrentMineIndex, pDay);
        Mission.FightMonster(pDay);
        Mission.HelpGuardian();
    }

    /// <summary>
    /// Takes the reward without an ad. The ads_script event with status 0 is logged only when an ad
    /// was available and the player passed it over.
    /// </summary>
    public void OnOpen()
    {
        GameManager.instance.ManualActiveEvent(-1);
        gameObject.SetActive(false);
        GameManager.instance.currentView.SetActive(false);
        GameManager.instance.popupChestOpen.InitDayReward(
            vangValue, gem, rewardList, huychuongValue, false);
        if (AdManager.IsReady())
        {
            Constant.LogFirebaseEvent("ads_script", new Parameter[] {
            new Parameter("type", "win_reward"),
            new Parameter("status", 0),
            new Parameter("current_day", GameManager.instance.Day)});
        }
    }
    /// <summary>
    /// Does the same hand-off as OnOpen but with the doubling flag set to true; it is reached as
    /// the rewarded-video callback from OnOpenAds.
    /// </summary>
    public void OnOpenX2()
    {
        GameManager.instance.ManualActiveEvent(-1);
        gameObject.SetActive(false);
        GameManager.instance.currentView.SetActive(false);
        GameManager.instance.popupChestOpen.InitDayReward(
            vangValue, gem, rewardList, huychuongValue, true);
        Constant.LogFirebaseEvent("Ads_X2WinCoin");
        Constant.LogFirebaseEvent("ads_script", new Parameter[] {
            new Parameter("type", "win_reward"),
            new Parameter("status", 1),
            new Parameter("current_day", GameManager.instance.Day)});
    }

    public void OnOpenAds()
    {
        if (AdManager.IsReady())
        {
            // OnOpenX2 is the success callback; when no ad is ready the button does nothing.
            AdManager.ShowRewardVideo(OnOpenX2, null, "x2_reward");
        }
    }
}
