using Firebase.Analytics;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupDailyReward : MonoBehaviour
{
    public DayItem[] listDayItem;

    public GameObject rewardView;
    public GameObject noti;
    public GameObject btCollect;
    public GameObject btClose;

    public Text textCountDown;

    private int realDay;

    private int currentDayIndex = 1;
    private int saveDay;
    private float countdownTimer = 1;
    private bool canCollect;
    private string timeFormat = "Next reward in {0}:{1:D2}:{2:D2}";

    private int[] reWardValue= { 10,20,1,35,50,10,1,10,20,35,1,10,20,1};

    public void Init()
    {
        currentDayIndex = Constant.GetIntPref("rewardDay", 1);
        realDay = Constant.GetIntPref("realDay", 0);
        for (int i = 0; i < listDayItem.Length; i++)
        {
            listDayItem[i].Init(listDayItem[i].dayIndex, currentDayIndex);
        }
        Check();
        AutoActive();
    }

    public void AutoActive()
    {
        if (canCollect && !GameManager.instance.popupOffline.gameObject.activeSelf && GameManager.instance.tutorialView.isTutMonster)
        {
            Active();
        }
    }

    private void Check()
    {
        if (TimeController.GetInstance().hasInternet)
        {
            string savedTime = Constant.GetStringPref("rewardData", String.Empty);
            if (savedTime.Equals(String.Empty))
            {
                saveDay = -1;
            }
            else
            {
                DateTime savedDate = Convert.ToDateTime(savedTime);
                saveDay = savedDate.Date == TimeController.GetInstance().GetCurrentTime().Date ? savedDate.Day : -1;
            }
         
            if (saveDay != TimeController.GetInstance().GetCurrentTime().Day)
            {
                canCollect = true;
            }
            else
            {
                canCollect = false;
            }
        }
        else canCollect = false;
    }

    private void Update()
    {
        if (rewardView.activeInHierarchy && !canCollect)
        {
            countdownTimer -= Time.deltaTime;
            if (countdownTimer <= 0)
            {
                countdownTimer = 1;
                TimeSpan timeSpan = TimeController.GetInstance().GetNextDayTime();
                textCountDown.text =  string.Format(timeFormat, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                
                if (saveDay != TimeController.GetInstance().GetCurrentTime().Day)
                {
                    canCollect = true;
                    Check();
                }
            }
        }
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.Space))
        {
            saveDay--;
            if (saveDay != TimeController.GetInstance().GetCurrentTime().Day)
            {
                canCollect = true;
            }
            else
            {
                canCollect = false;
            }
        }
#endif
    }

    private void OnInternetCollect()
    {
        Check();
    }

    private void OnEnable()
    {
        TimeController.OnInternetCollected += OnInternetCollect;
    }
    private void OnDisable()
    {
        TimeController.OnInternetCollected -= OnInternetCollect;
    }

    private void OnDestroy()
    {
        TimeController.OnInternetCollected -= OnInternetCollect;
    }
    public void Active()
    {
        if (TimeController.GetInstance().hasInternet)
        {
            if (GameManager.instance.tutorialView.isTutMonster)
            {
                btCollect.SetActive(canCollect);
                btClose.SetActive(!canCollect);
                rewardView.SetActive(true);
                GameManager.instance.SetPopup(rewardView);
            }
            else
            {
                GameManager.instance.ShowMessage("This feature will unlock later.");
            }
        }
        else
        {
            GameManager.instance.ShowMessage("Please connect to internet");
        }
       
    }

    private void Collect()
    {
        switch (currentDayIndex)
        {
            case 1:
            case 2:
            case 4:
            case 5:
            case 6:
            case 8:
            case 9:
            case 10:
            case 12:
            case 13:
                int effectCount = reWardValue[currentDayIndex-1]/5;
                for (int i = 0; i < effectCount; i++)
                {
                    Transform effect = MyPool.SpawnObj("UI", "CashEffectCollect", GameManager.instance.textView);
                    effect.transform.position = rewardView.transform.position;
                    effect.GetComponent<TienEffectCollect>().Init(GameManager.instance.cashIcon.transform.position, 5);
                }
                GameManager.instance.ShowMessage("Your cash +" + reWardValue[currentDayIndex - 1]);
                SoundManager.PlaySound("upgrade");
                break;
            case 3:
                ManagerData manager = new ManagerData(ManagerData.TYPE.RARE, null);
                GameData.GetInstance().AddaManager(manager);
                GameManager.instance.popupManagerDetail.Init(manager, -1, true,true);
                SoundManager.PlaySound("victory");
                break;

            case 7:
                ManagerData epicManager = new ManagerData(ManagerData.TYPE.EPIC, CardSetting.GenerateData(ManagerData.TYPE.EPIC, 4));
                GameData.GetInstance().AddaManager(epicManager);
                GameManager.instance.popupManagerDetail.Init(epicManager, -1,true, true);
                SoundManager.PlaySound("victory");
                break;

            case 11:
                double reward = 0;
                for (int i = 0; i < GameManager.instance.listMine.Length; i++)
                {
                    reward += GameManager.instance.listMine[i].GetVangPerSecondOffline();
                }

                GameManager.instance.popupChestOpen.Init(ShopItem.ItemType.CHEST_PACK1, reward*1000);
                SoundManager.PlaySound("victory");
                break;

            case 14:
                double reward1 = 0;
                for (int i = 0; i < GameManager.instance.listMine.Length; i++)
                {
                    reward1 += GameManager.instance.listMine[i].GetVangPerSecondOffline();
                }

                GameManager.instance.popupChestOpen.Init(ShopItem.ItemType.CHEST_PACK2, reward1*1000);
                SoundManager.PlaySound("victory");
                break;
        }
    }

    public void OnCollect()
    {
        Collect();
        canCollect = false;
        currentDayIndex++;
        realDay++;
        if (currentDayIndex > 14)
        {
            currentDayIndex = 1;
        }
        for (int i = 0; i < listDayItem.Length; i++)
        {
            listDayItem[i].Init(listDayItem[i].dayIndex, currentDayIndex);
        }
        Constant.SetIntPref("rewardDay", currentDayIndex);
        Constant.SetIntPref("realDay", realDay);
        DateTime now = TimeController.GetInstance().GetCurrentTime();
        saveDay = now.Day;
        Constant.SetStringPref("rewardData", now.ToString());
        rewardView.SetActive(false);
        GameManager.instance.RemovePopup(rewardView);
      
        Parameter[] parameter = {new Parameter("status", "claim"),
                                new Parameter("Day",realDay)};
        Constant.LogFirebaseEvent("daily_reward", parameter);
        Constant.LogUserProperty("last_day", TimeController.GetInstance().curTime);

        if (realDay == 4)
        {
            Constant.LogFirebaseEvent("Day3");
        }

        if (realDay == 8)
        {
            Constant.LogFirebaseEvent("Day7");
        }
        else if (realDay == 15)
        {
            Constant.LogFirebaseEvent("Day14");
        }
        else if (realDay == 31)
        {
            Constant.LogFirebaseEvent("Day30");
        }
    }

    public void OnClose()
    {
        rewardView.SetActive(false);
        GameManager.instance.RemovePopup(rewardView);
        Parameter[] parameter = {   new Parameter("status", "show"),
                                new Parameter("Day",realDay+1)};
        Constant.LogFirebaseEvent("daily_reward", parameter);
    }
}
