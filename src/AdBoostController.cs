/*
 * Runs the ad boost timer: each reward adds one hour to a stored end time, Update counts down to
 * it and shows the remainder as text and a radial fill, and when it runs out the count is cleared.
 * ActiveEventCount and the end time are saved under "Boost_Count" and "time_adboost", so a running
 * boost carries over between sessions. OnWatchAds grants the first boost without an ad, then sends
 * later ones through AdManager.ShowRewardVideo with OnWatchAdsDone as the reward callback. Both a
 * reward and expiry call popupBoost.Check and fire GameManager.OnUpdateRoomValue so room values
 * are recomputed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdBoostController : MonoBehaviour
{
    /// <summary>
    /// Number of boosts granted since the timer last ran out; zero means no boost is running.
    /// </summary>
    private int activeEventCount;
    public static AdBoostController instance;
    public PopupBoost popupBoost;
    public Image process;
    public Text textCountDown;
    public Text textCountDown1;
    public Text textDay;
    public GameObject boostButton;
    public GameObject hand;
    public RectTransform bottomView;
    /// <summary>
    /// Time at which the boost ends, not when it started; Update compares it with the current time.
    /// </summary>
    System.DateTime savedTime;
    public int ActiveEventCount
    {
        get
        {
            return activeEventCount;
        }
        set
        {
            activeEventCount = value;
        }
    }
    public void __OnShowBoost()
    {
        // Stays hidden while room 2 is locked and the tutorial has not been reset, the same
        // condition Awake uses to park the bottom bar.
        if(!GameManager.instance.tutorialView.isTutReset && RoomController.GetRoomState(2) == (int)RoomController.ROOM_STATE.LOCK)
            boostButton.SetActive(false);
        else
            boostButton.SetActive(true);
    }
    public void __OnHideBoost()
    {
        boostButton.SetActive(false);
    }
    public void OnShowBoostFirstTime()
    {
        boostButton.SetActive(true);
        hand.SetActive(true);
        // Slides the bottom bar from the off-screen offset set in Awake up to its resting position
        // over half a second.
        LeanTween.moveY(bottomView, 0, 0.5f);
    }
    void Awake()
    {
        bool isShowTut = Constant.GetBoolPref("reset_tut", false);
        if (!isShowTut && RoomController.GetRoomState(2) == (int)RoomController.ROOM_STATE.LOCK)
        {
            // Parks the bottom bar 120 units down so it stays out of view until
            // OnShowBoostFirstTime slides it in.
            bottomView.anchoredPosition = new Vector2(0, -120);
        }
        instance = this;
        ActiveEventCount = Constant.GetIntPref("Boost_Count", 0);
    }
    void Start()
    {
        ActiveEventCount = Constant.GetIntPref("Boost_Count", 0);
        string saveTime = Constant.GetStringPref("time_adboost", string.Empty);
        // With no stored end time the end is taken as now, so a positive stored count runs out on
        // the first Update.
        if (saveTime.Equals(string.Empty))
        {
            savedTime = System.DateTime.Now;
        }
        else
        {
            // Parsed with the current culture, the same one savedTime.ToString uses when the time
            // is saved.
            savedTime = System.Convert.ToDateTime(saveTime);
        }
        OnChangeDay();
    }
    void OnEnable()
    {
        // Subscribed only while enabled, so day changes refresh the label without calling into a
        // disabled object.
        GameManager.OnChangeDay += OnChangeDay;
    }
    void OnDisable()
    {
        GameManager.OnChangeDay -= OnChangeDay;
    }
    void OnDestroy()
    {
        GameManager.OnChangeDay -= OnChangeDay;
    }
    void OnChangeDay()
    {
        textDay.text = "Day " + GameManager.instance.Day;
    }
    public void OnBoostClick()
    {
        popupBoost.Active();
    }
    void Update()
    {
        if(ActiveEventCount > 0)
        {
            // Time left before the end; positive while the boost runs.
            System.TimeSpan time = savedTime - System.DateTime.Now;

            if (time.TotalSeconds > 0)
            {
                // Caps the remaining time at six hours (21600 seconds): if stacked hours push the
                // end further out, the end is pulled back to now plus six hours and saved.
                if (time.TotalSeconds > 21600)
                {
                    savedTime = System.DateTime.Now.AddSeconds(21600);
                    Constant.SetStringPref("time_adboost", savedTime.ToString());
                }

                // Hours, minutes and seconds, e.g. 1 h 5 min 3 s shows "1:05:03".
                string content = string.Format("{0}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
                textCountDown.text = content;
                textCountDown1.text = content;
                // Fill is the fraction of the six-hour cap left, e.g. 3 hours left gives 10800 /
                // 21600 = 0.5; the clamp keeps it within 0 to 1.
                float progress = (float)time.TotalSeconds / 21600f;
                progress = Mathf.Clamp(progress, 0, 1);
                process.fillAmount = progress;
            }
            else
            {
                // Expiry: the count is cleared and saved, then the popup and room values are
                // rechecked.
                ActiveEventCount = 0;
                process.fillAmount = 0;
                textCountDown.text = "Inactive";
                textCountDown1.text = "Inactive";
                Constant.SetIntPref("Boost_Count", ActiveEventCount);
                popupBoost.Check();
                if (GameManager.OnUpdateRoomValue != null)
                {
                    GameManager.OnUpdateRoomValue();
                }
            }
        }
        else
        {
            process.fillAmount = 0;
            textCountDown.text = "Inactive";
            textCountDown1.text = "Inactive";
        }
    }
    public void OnWatchAds()
    {
        bool watchedAds = Constant.GetBoolPref("freeboost", false);
        if (!watchedAds)
        {
            OnWatchAdsDone();
            Constant.SetBoolPref("freeboost", true);
            popupBoost.textBoost.text = "Watch Ad";
        }
        else
        {
            AdManager.ShowRewardVideo(OnWatchAdsDone, null, "ad_boost");
        }
    }
    void OnWatchAdsDone()
    {
        // Starting from zero, the hour counts from now rather than from a past end time.
        if (ActiveEventCount == 0)
        {
            savedTime = System.DateTime.Now;
        }
        ActiveEventCount++;
        Constant.SetIntPref("Boost_Count", ActiveEventCount);
        // Each reward pushes the end one hour later, e.g. two rewards in a row from idle give now
        // plus 2 hours.
        savedTime = savedTime.AddHours(1);
        Constant.SetStringPref("time_adboost", savedTime.ToString());
        popupBoost.Check();
        if (GameManager.OnUpdateRoomValue != null)
        {
            GameManager.OnUpdateRoomValue();
        }
        // Logs the new count as the reward status.
        Firebase.Analytics.Parameter[] Parameters = {
            new Firebase.Analytics.Parameter("reward_status", ActiveEventCount)
        };
        Constant.LogFirebaseEvent("boost", Parameters);
    }
}
