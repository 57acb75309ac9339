/*
 * Puts the rewarded and interstitial ad SDKs behind static calls. The first AdManager to wake
 * becomes the instance kept across scenes; its Start initialises IronSource for rewarded video and
 * interstitials, loads the first interstitial and subscribes the event handlers, most of which are
 * empty. Interstitials are shown through IronSource and reloaded after each close, while
 * ShowRewardVideo maps a position name to a placement string, shows it through Adunion4Unity and
 * hands the success callback to AdVedioCallBack. A separate static rewarded action runs when
 * IronSource reports a rewarded video reward.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// App key passed to IronSource.Agent.init in InitAds.
    /// </summary>
    private string adsID = "YOUR_IRONSOURCE_APP_KEY"; //Ad ID

    public static AdManager instance;
    /// <summary>
    /// Invoked, when set, from RewardedVideoAdRewardedEvent.
    /// </summary>
    public static Action rewarded;

    private void Awake()
    {
        // Keeps the first instance and closes the banner once; later copies destroy their own
        // object.
        if (instance == null)
        {
            instance = this;
            Adunion4Unity.Instance.CloseBanner();
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        // Runs for every copy, so the kept instance survives scene loads.
        DontDestroyOnLoad(gameObject);

    }

    /// <summary>
    /// Counts ads shown in a saved pref and logs a milestone event when the total reaches exactly
    /// 30, 50, 70 or 100; as the count only rises, each milestone fires only on the call that
    /// reaches it.
    /// </summary>
    static void AddAds()
    {
        int adsCount = Constant.GetIntPref("AdsShowCount", 0);
        adsCount++;
        Constant.SetIntPref("AdsShowCount", adsCount);
        if (adsCount == 30)
        {
            Constant.LogFirebaseEvent("Ads30");
        }
        if (adsCount == 50)
        {
            Constant.LogFirebaseEvent("Ads50");
        }
        if (adsCount == 70)
        {
            Constant.LogFirebaseEvent("Ads70");
        }
        if (adsCount == 100)
        {
            Constant.LogFirebaseEvent("Ads100");
        }
    }


    /// <summary>
    /// True when IronSource has a rewarded video loaded; ShowRewardVideo does not check this
    /// itself.
    /// </summary>
    public static bool IsReady()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }
    public static bool IsReadySkip()
    {
        return IronSource.Agent.isInterstitialReady();
    }
    void Start()
    {
        // The SDK is initialised before its event handlers are added.
        InitAds();
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;

        //Add Interstitial Events
        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
    }
    void InitAds()
    {
        IronSource.Agent.init(adsID, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL);
        IronSource.Agent.shouldTrackNetworkState(true);
        IronSource.Agent.validateIntegration();
        // Requests the first interstitial so one can be ready for ShowAdUnit.
        InitInter();
    }
    void InitInter()
    {
        IronSource.Agent.loadInterstitial();
    }
    #region interstitial callback handlers
    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
    }

    void InterstitialAdShowSucceededEvent()
    {
    }
    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
    }
    void InterstitialAdClickedEvent()
    {
    }
    void InterstitialAdClosedEvent()
    {
        // A new interstitial is requested as soon as the last one closes; without this ShowAdUnit
        // would find none ready after the first show.
        InitInter();
    }
    void InterstitialAdReadyEvent()
    {
    }
    void InterstitialAdOpenedEvent()
    {
    }
    #endregion
    #region methods that handle rewarded video events
    void RewardedVideoAdOpenedEvent()
    {
    }

    void RewardedVideoAdClosedEvent()
    {
    }

    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
    }

    void RewardedVideoAdStartedEvent()
    {
    }
    void RewardedVideoAdEndedEvent()
    {
    }
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        // Skips the call when no reward action is set.
        if (rewarded != null)
        {
            rewarded();
        }
    }
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
    }
    #endregion

    /// <summary>
    /// Shows an interstitial only when one is ready and otherwise does nothing; position is not
    /// used.
    /// </summary>
    public static void ShowAdUnit(string position)
    {
        if(IronSource.Agent.isInterstitialReady())
        {
            IronSource.Agent.showInterstitial();
        }
    }

    public static void ShowRewardVideo(System.Action action, System.Action failed, string position)
    {
        Debug.Log ("+++ ShowRewardVideo: " + position);
        
        // Positions not matched below fall back to placement "20", the same one "ad_boost" gets.
        string placement = "20";
        if (position.Equals("ad_boost"))
        {
            placement = "20";
        }
        else if (position.StartsWith("chicken_"))
        {
            placement = "21";
        }
        else if (position.Equals("skip_recruit"))
        {
            placement = "22";
        }
        else if (position.Equals("x2_reward"))
        {
            placement = "23";
        }
        else if (position.Equals("offline_coin"))
        {
            placement = "24";
        }
        else if (position.Equals("remove_barrier"))
        {
            placement = "25";
        }
        else if (position.Equals("try_dog"))
        {
            placement = "26";
        }
        else if (position.Equals("try_gun"))
        {
            placement = "27";
        }
        else if (position.Equals("free_cash"))
        {
            placement = "28";
        }
        else if (position.Equals("more_manager_slot"))
        {
            placement = "29";
        }
        else if (position.Equals("rush_unlock"))
        {
            placement = "30";
        }
        else if (position.StartsWith("ads_"))
        {
            placement = "31";
        }
        
        // The show request goes out first, then action is handed to AdVedioCallBack.
        Adunion4Unity.Instance.ShowFullScreenAd(placement);
        AdVedioCallBack.Instance.SetCallback(action);
    }
    
    private void OnApplicationPause(bool isPaused) {
        // Forwards pause and resume to IronSource.
        IronSource.Agent.onApplicationPause(isPaused);
    }
}
