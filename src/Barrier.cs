/*
 * Runs one obstacle that blocks a room: it shows a coin price, starts a timed wait once the player
 * pays it, and lets the wait be cut by rewarded ads or finished with cash. A status number
 * drives everything. It is saved in player prefs per barrier index and current mine: 0 shows the
 * price, 1 counts down, 2 shows the open button and 3 hides the barrier. Init reads that status
 * and builds the view, Update drives the countdown and skip costs, and the click handlers move the
 * status forward. Ad use is capped per barrier, with a saved recovery time and a coroutine
 * counting down to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class Barrier : MonoBehaviour
{
    public GameObject unlockView;
    public GameObject processView;
    public GameObject btOpen;
    public GameObject uiView;
    public Image process;

    public Image unlockImg;
    public Image unlockImg1;

    public Text textTime;
    public Text textCoin;
    public Text textProcess;
    public Text textGem;
    public Text textAdsSkip;
    public Text textGemSkip;
    public Text textAdsCount;
    public RoomController target;

    double coinPrice;
    /// <summary>
    /// Despite its name, this holds the moment the wait ends. It is set to now plus timeUnlock, and
    /// the time left is this value minus now.
    /// </summary>
    DateTime timeStart;
    int status;
    int timeUnlock;
    Sprite unlockSprite;
    Sprite unlockSprite1;
    int gemValue;
    static public string unlockTimeData = string.Empty;
    public int index;
    /// <summary>
    /// Set by Init so that OnEnable only recomputes the price after the view has been built once.
    /// </summary>
    bool isInit;
    int adsCount;

    /// <summary>
    /// Labels for the ad skip button: the first while 30 or more minutes remain, the second when
    /// one more ad would end the wait.
    /// </summary>
    string[] txts = { "-30m" , "Finish" };

    /// <summary>
    /// Defaults only; CheckAds overwrites both from the ad settings for the barrier position.
    /// </summary>
    int ADS_TIME_MAX = 4;
    int ADS_TIME_REMAIN = 10800; //sec
    DateTime timeVideo;
    private void CheckAds()
    {
        ADS_TIME_MAX = DALVEREX_BaseGameData.TypeADSPosition.UNLOCK_BARRIER.GetLimitedAdsUse();
        ADS_TIME_REMAIN = DALVEREX_BaseGameData.TypeADSPosition.UNLOCK_BARRIER.GetTimeReset();

        // Counts the ads already watched for this barrier in this mine. Reaching the cap starts
        // the recovery countdown instead of offering ads.
        adsCount = Constant.GetIntPref("ads_count" + index + "_" + GameManager.CurrentMineIndex, 0);
        if (adsCount >= ADS_TIME_MAX)
        {
            timeVideo = GetTimeAds();
            // Writing the time back keeps the same recovery moment across reloads, because
            // GetTimeAds returns the saved value while it is in range.
            Constant.SetStringPref("ads_time" + index + "_" + GameManager.CurrentMineIndex, timeVideo.ToString());
            StartCoroutine(CountDown());
        }
        else
        {
            textAdsCount.text = "Watch ads";
        }
    }

    IEnumerator CountDown()
    {
        while (true)
        {
            TimeSpan t = timeVideo - DateTime.Now;
            if (t.TotalSeconds > 0)
            {
                textAdsCount.text = string.Format("{0}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
                yield return new WaitForSeconds(1);
            }
            else
            {
                // The recovery time has been reached, so the counter goes back to zero and
                // OnAdsClick accepts ads again.
                adsCount = 0;
                Constant.SetIntPref("ads_count" + index + "_" + GameManager.CurrentMineIndex, 0);
                // When isLoading is true the label already shows the offer. When it is false,
                // Update polls AdManager every frame and switches the label once an ad is ready.
                if (AdManager.IsReady())
                {
                    textAdsCount.text = "Watch ads";
                    isLoading = true;
                }
                else
                {
                    textAdsCount.text = "Loading";
                    isLoading = false;
                }
                yield break;
            }
        }
    }

    DateTime GetTimeAds()
    {
        DateTime t;
        string dataTime = Constant.GetStringPref("ads_time" + index + "_" + GameManager.CurrentMineIndex, string.Empty);
        // With no saved recovery time, a fresh full period starts from now.
        if (dataTime == string.Empty)
        {
            t = DateTime.Now;
            return t.AddSeconds(ADS_TIME_REMAIN);
        }

        t = Convert.ToDateTime(dataTime);
        // A saved time more than one full period ahead, as after the device clock was set back, is
        // capped to now plus one period. For example, with 10800 seconds a time 5 hours ahead
        // becomes 3 hours ahead.
        if ((t - DateTime.Now).TotalSeconds > ADS_TIME_REMAIN)
        {
            t = DateTime.Now;
            return t.AddSeconds(ADS_TIME_REMAIN);
        }

        return t;
    }

    void SetNewAdsTime()
    {
        var recoveryTime = DateTime.Now.AddSeconds(ADS_TIME_REMAIN);
        Constant.SetStringPref("ads_time" + index + "_" + GameManager.CurrentMineIndex, recoveryTime.ToString());
    }

    public void Init()
    {
        isInit = true;

        gameObject.SetActive(true);
        status = Constant.GetIntPref("barrier_status" + index + "_" + GameManager.CurrentMineIndex, 0);
        // Any room state other than LOCK or CLOSE marks the barrier removed, which sends Init to
        // the last branch and hides it.
        if (target.State != RoomController.ROOM_STATE.LOCK && target.State != RoomController.ROOM_STATE.CLOSE)
        {
            SetStatus(3);
        }        

        if (status == 0)
        {
            processView.SetActive(false);
            unlockView.SetActive(true);
            btOpen.SetActive(false);

            // The price is the base cost for the room times the discount skill value, so a value
            // below 1 lowers it.
            coinPrice = DALVEREX_BaseGameDataMethodExtension.GeneratorUnlockBarrierCost(target.index);
            var unlockPercent = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.UPGRADE_DISCOUNT);
            coinPrice *= unlockPercent;

            timeUnlock = Constant.GetRoomUnlockTime(target.index);

            textCoin.text = Constant.ToDoubleString(coinPrice);
            // Turns seconds into a label of whole hours and minutes: 5400 gives 1h30m and 1800
            // gives 30m. Leftover seconds are dropped, and a time under a minute gives an empty
            // label.
            int h = timeUnlock / 3600;
            int m = (timeUnlock % 3600) / 60;
            string t = string.Empty;
            if(h>0)t +=  h+"h";
            if (m > 0) t += m + "m";
            textTime.text = t;

            if (target != null && target.roomUI != null)
            {
                target.roomUI.lockView.SetActive(false);
            }

            // Picks the normal or the gray button sprites for the current coin amount.
            OnVangChanged();
        }
        else if (status == 1)
        {
            processView.SetActive(true);
            unlockView.SetActive(false);
            btOpen.SetActive(false);
            timeUnlock = Constant.GetRoomUnlockTime(target.index);

            var timeStartData = Constant.GetStringPref("timeStartBarrier" + index + "_" + GameManager.CurrentMineIndex, string.Empty);
            // Without a saved end time, the full wait restarts from now.
            if (timeStartData == string.Empty)
            {
                timeStart = DateTime.Now.AddSeconds(timeUnlock);
            }
            else
            {
                timeStart = Convert.ToDateTime(timeStartData);
            }

            TimeSpan ts = timeStart - DateTime.Now;
            textProcess.text = string.Format("{0}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);

            if (target != null && target.roomUI != null)
            {
                target.roomUI.lockView.SetActive(false);
            }
            CheckAds();
        }
        else if (status == 2)
        {
            processView.SetActive(false);
            unlockView.SetActive(false);
            btOpen.SetActive(true);
        }
        else 
        {
            gameObject.SetActive(false);
        }

        // The barrier UI is only shown when the room before the target is past state 2.
        // OnUnlockRoom keeps this in step while the game runs.
        var isPrevOpen = RoomController.GetRoomState(target.index - 1) > 2;
        uiView.SetActive(isPrevOpen);
    }

    private void OnUnlockRoom(int roomIndex)
    {
        // When the room just before the target unlocks, the barrier UI is shown; an unlock further
        // back hides it.
        if (roomIndex == target.index - 1)
        {
            uiView.SetActive(true);
        }
        else if (roomIndex < target.index - 1)
        {
            uiView.SetActive(false);
        }
    }

    public void OnReset()
    {
        // Status 0 must be saved before Init, which reads it back from prefs.
        SetStatus(0);
        uiView.SetActive(false);
        Init();

    }

    public void OnOpenClick()
    {
        OnDone1();
    }

    private void Update()
    {
        if (status == 1)
        {
            TimeSpan ts = timeStart - DateTime.Now;
            textProcess.text = string.Format("{0}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
            // Takes the fraction of the wait left, clamps it to 0..1 and inverts it for the bar.
            // For example, timeUnlock 3600 with 900 seconds left gives 0.25, so the bar is 0.75
            // full.
            var pro = Mathf.Clamp((float)ts.TotalSeconds / timeUnlock, 0, 1);
            process.fillAmount =1f - pro;            
            // OnDone sets status 2, so this runs once and the block stops updating.
            if (ts.TotalSeconds <= 0) OnDone();

            

            if (ts.TotalMinutes >= 30) textAdsSkip.text = txts[0];
            else textAdsSkip.text = txts[1];

            // The cash skip costs one per whole minute left, with a minimum of 1: 90.5 minutes
            // gives 90, and 20 seconds gives 1.
            gemValue = Mathf.Max(1, (int)ts.TotalMinutes);
            textGemSkip.text = gemValue.ToString("N0");
        }

        if (!isLoading)
        {
            if (AdManager.IsReady())
            {
                textAdsCount.text = "Watch ads";
                isLoading = true;
            }
        }
    }

    public void OnAdsClick()
    {
        // Both the ad being ready and the per-barrier cap are checked before the reward video is
        // shown.
        if (AdManager.IsReady() && adsCount < ADS_TIME_MAX)
        {
            AdManager.ShowRewardVideo(OnAdsDone, null, "remove_barrier");
        }
    }
    void OnAdsDone()
    {
        adsCount++;
        Constant.SetIntPref("ads_count" + index + "_" + GameManager.CurrentMineIndex, adsCount);
        if (adsCount >= ADS_TIME_MAX)
        {
            // The cap was just reached, so a new recovery time is saved before CheckAds reads it
            // and starts the countdown.
            SetNewAdsTime();
        }
        CheckAds();

        // Each watched ad moves the end time 30 minutes earlier and saves it, so the cut survives
        // a reload.
        timeStart = timeStart.AddMinutes(-30);
        Constant.SetStringPref("timeStartBarrier" + index + "_" + GameManager.CurrentMineIndex, timeStart.ToString());
        GameManager.instance.ShowMessage("Removing obstacle -30 minutes");
    }

    public void OnGemClick()
    {
        // Cash is compared with the gemValue that Update last computed from the time left.
        if (gemValue <= VangManager.GetInstance().TotalTien)
        {
            VangManager.GetInstance().TotalTien -= gemValue;
            OnDone();
        }
        else
        {
            GameManager.instance.ShowMessage("Not enough cash! Please go to shop.");
        }
    }

    void SetStatus(int stt)
    {
        status = stt;
        Constant.SetIntPref("barrier_status" + index + "_" + GameManager.CurrentMineIndex, stt);
    }

    public static bool GetStatus(int mineIndex, int barrierIndex)
    {
        // True for status 2 or 3, that is, ready to open or removed.
        return Constant.GetIntPref("barrier_status" + barrierIndex + "_" + mineIndex, 0) >=2;
    }

    /// <summary>
    /// The wait is over, so the open button is shown; the barrier stays in place until OnOpenClick.
    /// </summary>
    void OnDone()
    {
        SetStatus(2);
        processView.SetActive(false);
        unlockView.SetActive(false);
        btOpen.SetActive(true);
        
        Mission.UnlockBarrier(index);
    }

    private void OnDone1()
    {
        // Status 3 is saved first so that a later Init hides the barrier.
        SetStatus(3);

        gameObject.SetActive(false);
        if (target != null)
        {
            target.OnRemoveBarrier();
        }
        
        MyPool.SpawnObj("GamePool", "Explosion", unlockView.transform.position, Quaternion.identity);
        Mission.UnlockBarrier(index);
    }

    public void OnUnlockClick()
    {
        // The wait only starts once the price is paid in coins. The end time is saved so the
        // countdown resumes after a reload.
        if (VangManager.GetInstance().SpendVang(coinPrice))
        {
            SetStatus(1);
            processView.SetActive(true);
            unlockView.SetActive(false);
            timeStart = DateTime.Now.AddSeconds(timeUnlock);
            Constant.SetStringPref("timeStartBarrier" + index + "_" + GameManager.CurrentMineIndex, timeStart.ToString());
        }
    }

    void OnVangChanged()
    {
        // The first call caches the prefab sprites so they can be restored after the button has
        // been grayed.
        if (unlockSprite == null)
        {
            unlockSprite = unlockImg.sprite;
            unlockSprite1 = unlockImg1.sprite;
        }
        if (coinPrice <= VangManager.GetInstance().GetVang())
        {
            unlockImg.sprite = unlockSprite;
            unlockImg1.sprite = unlockSprite1;
        }
        else
        {
            unlockImg.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.BOX_GRAY];
            unlockImg1.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.CIRCLE_GRAY];
        }
    }

    bool isLoading = true;
    private void OnEnable()
    {
        VangManager.OnVangChanged += OnVangChanged;
        GameManager.OnUnlockRoom += OnUnlockRoom;
        // Later enables recompute the price while the status is still 0, so the price reflects the
        // current discount value. Before Init has run, this is left to Init.
        if (isInit && status == 0)
        {
            coinPrice = DALVEREX_BaseGameDataMethodExtension.GeneratorUnlockBarrierCost(target.index);
            var unlockPercent = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.UPGRADE_DISCOUNT);
            coinPrice *= unlockPercent;
            textCoin.text = Constant.ToDoubleString(coinPrice);
            OnVangChanged();
        }
    }

    private void OnDisable()
    {
        // Handlers are removed on disable and on destroy so that the static events stop calling
        // this barrier.
        VangManager.OnVangChanged -= OnVangChanged;
        GameManager.OnUnlockRoom -= OnUnlockRoom;
    }

    private void OnDestroy()
    {
        VangManager.OnVangChanged -= OnVangChanged;
        GameManager.OnUnlockRoom -= OnUnlockRoom;
    }
}
