/*
 * Manages a recruit panel with 3 base slots plus the "recruit_slot" pref. Candidates are saved as
 * JSON under "Slot0", "Slot1" and so on, and the next spawn time is kept in "timeNew". Start loads
 * both and spawns a pooled Candidate view for each entry. Update drives the views and adds a
 * candidate whenever the spawn time passes and a slot is free. A rewarded ad moves the spawn time
 * one hour earlier; ad uses are counted in a pref and, at the limit, locked until a saved reset
 * time that CountDown displays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class PopupCandidates : MonoBehaviour
{
    private List<CandidateData> listData;
    private List<Candidate> listCan;

    public Transform grid;
    private int maxSlot;

    public Text textStatus;
    public Text slot;
    public Text textAds;
    public Image btAdsImg;
    public Image btAdsImg1;
    public Sprite sprAdsNormal;
    public Sprite sprAdsNomal1;

    private DateTime timeSpawn;
    private TimeSpan ts;

    public Transform tutPoint;
    public Transform newRecruit;

    public GameObject btAds;
    public GameObject btBack;
    public ButtonCandidate btCandidate;

    private bool isInit;
    private int adsCount;
    /// <summary>
    /// Starting value only; CheckAds replaces it with the configured limit for the recruit ad
    /// position.
    /// </summary>
    private int ADS_TIME_MAX = 4;
    /// <summary>
    /// Length in seconds of the ad lock window; 21600 seconds is six hours until CheckAds loads the
    /// configured value.
    /// </summary>
    private int ADS_TIME_REMAIN = 21600;
    /// <summary>
    /// Two-digit hours, minutes and seconds, so 1 h 5 min 3 s renders as "01:05:03".
    /// </summary>
    private string timeFormat = "{0:D2}:{1:D2}:{2:D2}";
    private DateTime timeVideo;
    public PopupMoreCandidate popupMore;

    private int GetAdsCount()
    {
        return Constant.GetIntPref("ads_count_recuirt", 0);
    }

    /// <summary>
    /// Updates the field and the pref together, so the limit checks and the saved count always
    /// agree.
    /// </summary>
    private void SetAdsCount(int value)
    {
        adsCount = value;
        Constant.SetIntPref("ads_count_recuirt", adsCount);
    }

    /// <summary>
    /// Reloads the limit and window every call. When the count has reached the limit, it fixes the
    /// unlock moment, stores it and starts the countdown.
    /// </summary>
    private void CheckAds()
    {
        ADS_TIME_MAX = DALVEREX_BaseGameDataMethodExtension.GetLimitedAdsUse(DALVEREX_BaseGameData.TypeADSPosition.RECRUIT_SYSTEM);
        ADS_TIME_REMAIN = DALVEREX_BaseGameDataMethodExtension.GetTimeReset(DALVEREX_BaseGameData.TypeADSPosition.RECRUIT_SYSTEM);
        if (adsCount >= ADS_TIME_MAX)
        {
            timeVideo = GetTimeAds();
            Constant.SetStringPref("ads_time_recuirt", timeVideo.ToString());
            StartCoroutine(CountDown());
        }
    }

    /// <summary>
    /// Ticks once per second with the button grayed. When the unlock moment passes, it resets the
    /// ad count to 0, restores the normal look and label, and stops.
    /// </summary>
    IEnumerator CountDown()
    {
        while (true)
        {
            var timeLeft = timeVideo - DateTime.Now;
            textAds.text = string.Format(timeFormat, timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
            if (timeLeft.TotalSeconds > 0)
            {
                btAdsImg.sprite = GameManager.instance.buttonGray[0];
                btAdsImg1.sprite = GameManager.instance.buttonGray[1];
                yield return new WaitForSeconds(1);
            }
            else
            {
                SetAdsCount(0);
                btAdsImg.sprite = sprAdsNormal;
                btAdsImg1.sprite = sprAdsNomal1;
                textAds.text = "Skip Recruit";
                btAds.SetActive(AdManager.IsReady());
                break;
            }
        }
    }

    /// <summary>
    /// With no stored time the lock ends one window from now. A stored time further ahead than one
    /// window is pulled back: with a saved end 8 h away and a 6 h window, the result is 6 h from
    /// now.
    /// </summary>
    private DateTime GetTimeAds()
    {
        string time = Constant.GetStringPref("ads_time_recuirt", string.Empty);
        if (time == string.Empty) return DateTime.Now.AddSeconds(ADS_TIME_REMAIN);
        DateTime date = Convert.ToDateTime(time);
        if ((date - DateTime.Now).TotalSeconds > ADS_TIME_REMAIN)
        {
            date = DateTime.Now.AddSeconds(ADS_TIME_REMAIN);
        }

        return date;
    }

    /// <summary>
    /// Starts a full window from now. GetTimeAds reads this value when CheckAds runs right after.
    /// </summary>
    private void SetNewAdsTime()
    {
        DateTime time = DateTime.Now.AddSeconds(ADS_TIME_REMAIN);
        Constant.SetStringPref("ads_time_recuirt", time.ToString());
    }

    /// <summary>
    /// listData must exist before Read appends to it, and adsCount must be loaded before CheckAds
    /// compares it with the limit.
    /// </summary>
    private void Start()
    {
        listData = new List<CandidateData>();
        listCan = new List<Candidate>();
        Read();
        for (int i = 0; i < listData.Count; i++)
        {
            Transform item = MyPool.SpawnObj("UI", "Candidate", grid);
            item.localPosition = Vector3.zero;
            Candidate candidate = item.GetComponent<Candidate>();
            candidate.Init(listData[i], this);
            listCan.Add(candidate);
        }

        slot.text = "Slot: " + listCan.Count + "/" + maxSlot;
        // Places the "new recruit" entry right after the spawned candidate items.
        newRecruit.SetSiblingIndex(listCan.Count);
        adsCount = GetAdsCount();
        CheckAds();
    }

    public void AddCandidateTut()
    {
        // Tutorial hook that hires the first candidate; an empty list does nothing.
        if (listCan.Count > 0)
        {
            listCan[0].OnHire();
        }
    }

    public void Read()
    {
        // For example, "recruit_slot" set to 2 gives five slots, Slot0 to Slot4.
        maxSlot = 3;
        maxSlot += Constant.GetIntPref("recuirt_slot", 0);
        for (int i = 0; i < maxSlot; i++)
        {
            string jsonCan = Constant.GetStringPref("Slot" + i, string.Empty);
            if (!jsonCan.Equals(string.Empty))
            {
                CandidateData candidate = CandidateData.FromJson(jsonCan);
                // Candidates whose CheckTime returns true are not loaded, so the next Save
                // overwrites their slots.
                if (!candidate.CheckTime())
                {
                    listData.Add(candidate);
                }
            }
        }

        string str_time = Constant.GetStringPref("timeNew", string.Empty);
        // With no saved time the next candidate is due at once, so the first Update with a free
        // slot adds one.
        if (str_time.Equals(string.Empty))
            timeSpawn = Constant.GetTimeNow();
        else
            timeSpawn = Convert.ToDateTime(str_time);
    }

    /// <summary>
    /// The next spawn time advances from the previous one, not from now. If the panel was away for
    /// three intervals with two slots free, two frames in a row each add a candidate until the
    /// slots fill.
    /// </summary>
    private void AddNewCandiDate()
    {
        CandidateData data = CandidateData.NewCandidate();
        listData.Add(data);
        Transform item = MyPool.SpawnObj("UI", "Candidate", grid);
        item.localPosition = Vector3.zero;
        Candidate candidate = item.GetComponent<Candidate>();
        candidate.Init(data, this);
        listCan.Add(candidate);

        timeSpawn = timeSpawn.AddSeconds(Constant.CANDIDATE_TIME);
        Constant.SetStringPref("timeNew", timeSpawn.ToString());
        Save();
        newRecruit.SetAsLastSibling();
    }

    /// <summary>
    /// Recomputes the slot count and label only; it neither reloads nor saves candidates.
    /// </summary>
    public void ResetSlot()
    {
        maxSlot = 3;
        maxSlot += Constant.GetIntPref("recuirt_slot", 0);
        slot.text = "Slot: " + listCan.Count + "/" + maxSlot;
    }

    /// <summary>
    /// Rewrites every slot up to maxSlot and blanks the ones past the list. With 4 slots and 2
    /// candidates, Slot0 and Slot1 hold JSON and Slot2 and Slot3 become empty.
    /// </summary>
    public void Save()
    {
        for (int i = 0; i < maxSlot; i++)
        {
            if (i < listData.Count)
            {
                string jsonCan = listData[i].ToJson();
                Constant.SetStringPref("Slot" + i, jsonCan);
            }
            else
            {
                Constant.SetStringPref("Slot" + i, string.Empty);
            }
        }
    }

    private void Update()
    {
        // Iterates over a copy, so any change DoUpdate makes to listCan does not disrupt the loop.
        Candidate[] listCurrent = listCan.ToArray();
        for (int i = 0; i < listCurrent.Length; i++)
        {
            listCurrent[i].DoUpdate();
        }

        // The spawn timer and ad button run only while a slot is free; when full, the status reads
        // "Full slots" and the ad button hides.
        if (listData.Count < maxSlot)
        {
            ts = timeSpawn - Constant.GetTimeNow();
            if (ts.TotalSeconds < 0)
            {
                AddNewCandiDate();
            }


            textStatus.text = string.Format(timeFormat, ts.Hours, ts.Minutes, ts.Seconds);

            // Ready and under the limit gives the normal button. Ready but at the limit shows it
            // grayed, with the label left to CountDown. No ad ready hides it and moves the back
            // button to x = 0.
            if (AdManager.IsReady())
            {
                if (adsCount < ADS_TIME_MAX)
                {
                    btAds.SetActive(true);
                    btBack.transform.localPosition = new Vector3(100f, btBack.transform.localPosition.y, 0f);

                    btAdsImg.sprite = sprAdsNormal;
                    btAdsImg1.sprite = sprAdsNomal1;
                    textAds.text = "Skip Recruit";
                }
                else
                {
                    btAds.SetActive(true);
                    btAdsImg.sprite = GameManager.instance.buttonGray[0];
                    btAdsImg1.sprite = GameManager.instance.buttonGray[1];
                    btBack.transform.localPosition = new Vector3(100f, btBack.transform.localPosition.y, 0f);
                }
            }
            else
            {
                btAds.SetActive(false);
                btBack.transform.localPosition = new Vector3(0f, btBack.transform.localPosition.y, 0f);
            }
        }
        else
        {
            textStatus.text = "Full slots";
            btAds.SetActive(false);
            btBack.transform.localPosition = new Vector3(0f, btBack.transform.localPosition.y, 0f);
        }

        newRecruit.SetAsLastSibling();
    }

    public void OnWatchAds()
    {
        // Repeats both checks, so a click on the grayed button does nothing.
        if (adsCount < ADS_TIME_MAX && AdManager.IsReady())
            AdManager.ShowRewardVideo(OnAdsDone, null, "skip_recruit");
    }

    /// <summary>
    /// Moves the spawn time one hour earlier and saves it. With a limit of 4, the fourth ad brings
    /// the count to 4, SetNewAdsTime stores now plus one window, and CheckAds starts the countdown
    /// from it.
    /// </summary>
    private void OnAdsDone()
    {
        timeSpawn = timeSpawn.AddHours(-1);
        Constant.SetStringPref("timeNew", timeSpawn.ToString());
        GameManager.instance.ShowMessage("Skip 1 hours");
        Constant.LogFirebaseEvent("Ads_SkipRecruit");

        SetAdsCount(adsCount + 1);
        if (adsCount >= ADS_TIME_MAX)
            SetNewAdsTime();
        CheckAds();
    }

    private void RejectAll()
    {
        // While the slots were full, Update did not advance the timer, so the next spawn restarts
        // one full interval from now rather than firing at once from an old time.
        if (listData.Count >= maxSlot)
        {
            timeSpawn = Constant.GetTimeNow().AddSeconds(Constant.CANDIDATE_TIME);
            Constant.SetStringPref("timeNew", timeSpawn.ToString());
        }

        for (int i = 0; i < listCan.Count; i++)
            MyPool.DespawnObj("UI", listCan[i].transform);

        // Save after clearing blanks every stored slot.
        listData.Clear();
        listCan.Clear();
        Save();
    }

    public void OnRemoveCandidate(Candidate aCan)
    {
        if (listData.Count >= maxSlot)
        {
            timeSpawn = Constant.GetTimeNow().AddSeconds(Constant.CANDIDATE_TIME);
            Constant.SetStringPref("timeNew", timeSpawn.ToString());
        }

        // Only the lists change here; the saved slots shift to match through Save.
        listData.Remove(aCan.aCandidate);
        listCan.Remove(aCan);
        Save();
    }

    public void OnRejectAllClick()
    {
        RejectAll();
    }

    public void OnMoreSlotClick()
    {
        popupMore.Active();
    }

    /// <summary>
    /// Logs a view event and a session action, then registers the popup with GameManager.
    /// </summary>
    public void OnActive()
    {
        gameObject.SetActive(true);

        Parameter[] param =
            {new Parameter("view", 1L)};
        Constant.LogFirebaseEvent("recruit", param);


        Parameter[] p =
        {
            new Parameter("screen", "mine"),
            new Parameter("ui", "recruit"),
            new Parameter("first_seasion", Splash.session < 2 ? 1L : 0L),
        };
        Constant.LogFirebaseEvent("seasion_action", p);
        GameManager.instance.SetPopup(gameObject);
    }

    public void OnBack()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
        // Runs after the popup is hidden and unregistered, so btCandidate sees the updated data.
        btCandidate.CheckData();
    }
}
