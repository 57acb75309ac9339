/*
 * Stand-in for the Adunion4Unity native ads-and-payment bridge and its callback receivers
 * (AdVedioCallBack, AdPayCallback). Ads: a full-screen (rewarded) video ends on the next frame
 * and calls the callback the game set (it sets it right after asking to show the video).
 * Billing: Pay answers nothing, so nothing is paid or granted. Host side (tests only):
 * AdPayCallback.Instance.Paid(productId) calls the stored purchase callback, acting as a paid store.
 */
using System;
using UnityEngine;

public class Adunion4Unity
{
    public static Adunion4Unity Instance { get; } = new Adunion4Unity();

    public void CloseBanner() { }

    public void ShowFullScreenAd(string placement)
    {
        Debug.Log("Adunion4Unity: video " + placement);
        AdVedioCallBack.Instance.ends = Time.frameCount;
    }

    public void Pay(int id, string productId) => Debug.Log("Adunion4Unity: pay " + id + " " + productId + ": not paid");
}

// Kept on a hidden object across scenes; its Update ends the video shown in an earlier frame.
public class AdVedioCallBack : MonoBehaviour
{
    static AdVedioCallBack instance;
    internal int ends = -1; // frame the video was shown in, -1 when none
    Action callback;

    public static AdVedioCallBack Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("~AdVedioCallBack");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AdVedioCallBack>();
            }
            return instance;
        }
    }

    public void SetCallback(Action action) => callback = action;

    void Update()
    {
        if (ends < 0 || ends >= Time.frameCount) return;
        ends = -1;
        Action a = callback;
        callback = null;
        a?.Invoke();
    }
}

public class AdPayCallback
{
    public static AdPayCallback Instance { get; } = new AdPayCallback();
    Action<string> callback;

    public void SetCallback(Action<string> action) => callback = action;

    // Host side, tests only: the store reports productId paid.
    public void Paid(string productId) => callback?.Invoke(productId);
}
