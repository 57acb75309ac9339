/*
 * Stand-in for the ironSource ads SDK (IronSource.Agent, IronSourceEvents): a rewarded video is
 * always available; an interstitial is ready once loaded and only printed when shown. The events
 * are never raised (rewarded videos end through Adunion4Unity / AdVedioCallBack).
 * IronSourceBannerSize/Position are in src/IronSourceConfig.cs.
 */
using System;
using UnityEngine;

public class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
}

public class IronSourceError { }
public class IronSourcePlacement { }

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();
    bool interstitialLoaded;

    public void init(string appKey, params string[] adUnits) { }
    public void shouldTrackNetworkState(bool track) { }
    public void validateIntegration() { }
    public void onApplicationPause(bool isPaused) { }
    public bool isRewardedVideoAvailable() => true;
    public void loadInterstitial() => interstitialLoaded = true;
    public bool isInterstitialReady() => interstitialLoaded;
    public void showInterstitial() { interstitialLoaded = false; Debug.Log("IronSource: interstitial shown"); }
}

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onRewardedVideoAdStartedEvent, onRewardedVideoAdEndedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent, onInterstitialAdLoadFailedEvent, onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdReadyEvent, onInterstitialAdShowSucceededEvent, onInterstitialAdClickedEvent, onInterstitialAdOpenedEvent, onInterstitialAdClosedEvent;
}
