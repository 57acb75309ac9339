/*
 * Runs a free-cash button that can be claimed a limited number of times per period. The claim
 * count lives in the pref ads_count and the period's deadline in the ads_time string. The first
 * claim of a period needs no ad; later claims need a rewarded video. Once the count reaches
 * ADS_TIME_MAX, the label counts down to the deadline, and the count resets when the deadline
 * passes. The limit and the period length are read again from the FREE_GEM configuration every
 * time the object is enabled.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FreeCash : MonoBehaviour
{
    public GameObject noti;
    public GameObject noti1;

    public Text textPrice;
    public Text textName;
    public Text textValue;

    private int adsCount;

    /// <summary>
    /// Defaults of 3 claims and 21600 seconds; CheckAds replaces both with configured values.
    /// </summary>
    private int ADS_TIME_MAX = 3;
    private int ADS_TIME_REMAIN = 6 * 60 * 60;
    private void Start()
    {

    }
    private void OnEnable()
    {
        textName.text = "Free Cash";
        textValue.text = "+10";
        CheckAds();
    }
    bool CanResetAds()
    {
        DateTime timeVideo = GetTimeAds();
        // A deadline that is now or already past means the period has ended.
        var ts = timeVideo - DateTime.Now;
        if (ts.TotalSeconds <= 0)
            return true;
        return false;
    }
    void CheckAds()
    {
        ADS_TIME_MAX = DALVEREX_BaseGameData.TypeADSPosition.FREE_GEM.GetLimitedAdsUse();
        ADS_TIME_REMAIN = DALVEREX_BaseGameData.TypeADSPosition.FREE_GEM.GetTimeReset();

        adsCount = Constant.GetIntPref("ads_count", 0);

        // A reset happens only when something was claimed; note that GetTimeAds creates and saves
        // a deadline if none is stored.
        if (adsCount > 0 && CanResetAds())
        {
            adsCount = 0;
            Constant.SetIntPref("ads_count", 0);
        }

        // Hides both notification markers once anything has been claimed this period.
        if (adsCount > 0)
        {
            noti1.gameObject.SetActive(false);
            noti.gameObject.SetActive(false);
        }

        // For example, with a limit of 3, a count of 3 is greater than 2, so the countdown starts
        // instead of the claim labels.
        if (adsCount > ADS_TIME_MAX - 1)
        {
            timeVideo = GetTimeAds();
            Constant.SetStringPref("ads_time", timeVideo.ToString());

            StartCoroutine(CountDown());

        }
        else if (AdManager.IsReady())
        {
            if (adsCount == 0)
            {
                textPrice.text = "Get Free";
                noti.gameObject.SetActive(true);
            }
            else
            {
                textPrice.text = "Watch ads";
            }
        }
        else
        {
            textPrice.text = "Loading";
        }

    }

    /// <summary>
    /// Deadline read by CountDown; CheckAds sets it before starting the coroutine, and the local of
    /// the same name in GetTimeAds does not touch it.
    /// </summary>
    private DateTime timeVideo;
    IEnumerator CountDown()
    {
        while (true)
        {
            var ts = timeVideo - DateTime.Now;

            if (ts.TotalSeconds > 0)
            {

                // For example, 2 h 5 min 9 s remaining shows as "2:05:09".
                textPrice.text = string.Format("{0}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
                yield return new WaitForSeconds(1);
            }

            else
            {

                // When the deadline passes, the count is cleared, the marker returns and the
                // coroutine ends.
                adsCount = 0;
                Constant.SetIntPref("ads_count", 0);
                textPrice.text = "Free Cash";
                noti.gameObject.SetActive(true);

                break;
            }
        }


    }
    DateTime GetTimeAds()
    {
        string timeString = Constant.GetStringPref("ads_time", string.Empty);


        // No stored deadline: one is created a full period from now and saved.
        if (timeString == string.Empty)
        {
            DateTime time = DateTime.Now.AddSeconds(ADS_TIME_REMAIN);
            Constant.SetStringPref("ads_time", time.ToString());
            return time;
        }

        // Parses with the current culture, matching the DateTime.ToString format used when saving
        // on the same device.
        DateTime timeVideo = Convert.ToDateTime(timeString);

        var tss = (timeVideo - System.DateTime.Now).TotalSeconds;

        // Clamps a stored deadline that lies more than one period ahead, for example after the
        // configured period gets shorter, back to now plus one period.
        if (tss > ADS_TIME_REMAIN)
        {
            timeVideo = System.DateTime.Now.AddSeconds(ADS_TIME_REMAIN);
            Constant.SetStringPref("ads_time", timeVideo.ToString());
        }
        return timeVideo;
    }

    void SetNewAdsTime()
    {
        DateTime time = DateTime.Now.AddSeconds(ADS_TIME_REMAIN);
        Constant.SetStringPref("ads_time", time.ToString());

    }

    public void OnClick()
    {
        // Acts only while the count is below the limit, that is, for counts 0 to ADS_TIME_MAX
        // minus 1.
        if (adsCount <= ADS_TIME_MAX - 1)
        {
            if (adsCount == 0)
            {
                // Spawns two pooled effects at the button, each aimed at the cash icon.
                for (int i = 0; i < 2; i++)
                {
                    Transform effect = MyPool.SpawnObj("UI", "CashEffectCollect", GameManager.instance.textView);
                    effect.transform.position = transform.position;
                    effect.GetComponent<TienEffectCollect>().Init(GameManager.instance.cashIcon.transform.position, 5);

                }
                // The free claim raises the count to 1 and restarts the deadline a full period
                // from now.
                adsCount++;
                Constant.SetIntPref("ads_count", adsCount);


                SetNewAdsTime();
                // CheckAds refreshes the markers, then the label is set to "Watch ads" whether or
                // not an ad is ready.
                CheckAds();

                GameManager.instance.ShowMessage("Cash +10");

                textPrice.text = "Watch ads";


                return;
            }


            if (AdManager.IsReady())
            {
                // The count, the effects and the message are updated inside the callback passed to
                // ShowRewardVideo, not right after this call.
                AdManager.ShowRewardVideo(() =>
                {
                    for (int i = 0; i < 2; i++)
                    {
                        Transform effect = MyPool.SpawnObj("UI", "CashEffectCollect", GameManager.instance.textView);
                        effect.transform.position = transform.position;
                        effect.GetComponent<TienEffectCollect>().Init(GameManager.instance.cashIcon.transform.position, 5);

                    }


                    adsCount++;
                    Constant.SetIntPref("ads_count", adsCount);

                    // The deadline is pushed back only once the count passes 2; for example, the
                    // third claim sets it a full period after that claim.
                    if (adsCount > 2)
                        SetNewAdsTime();

                    CheckAds();

                    GameManager.instance.ShowMessage("Cash +10");

                    Constant.LogFirebaseEvent("Ads_FreeCash");

                }, null, "free_cash");


            }
        }

    }
}
