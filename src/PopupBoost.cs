/*
 * Opens a boost popup that plays a sound, lights as many indicator objects as the stored
 * "Boost_Count" pref, shows the video button only while an ad is ready, logs an analytics event
 * and labels the button from the "freeboost" flag. Check re-applies the indicator count, and
 * OnBack hides and unregisters the popup.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class PopupBoost : MonoBehaviour
{
    public GameObject btVideo;
    public GameObject[] activeItem;
    public Text textBoost;
    private int activeEventCount;

    public void Active()
    {
        gameObject.SetActive(true);
        SoundManager.PlaySound("popup");
        activeEventCount = Constant.GetIntPref("Boost_Count", 0);
        // With a count of 2 and four items, items 0 and 1 show and 2 and 3 hide; a count above the
        // array length shows them all.
        for (int i = 0; i < activeItem.Length; i++) activeItem[i].SetActive(i < activeEventCount);
        btVideo.SetActive(AdManager.IsReady());
        Parameter[] p =
        {
            new Parameter("screen", "mine"),
            new Parameter("ui", "ad_boost"),
            new Parameter("first_seasion", Splash.session < 2 ? 1L : 0L),
        };
        Constant.LogFirebaseEvent("seasion_action", p);
        // An unset or false "freeboost" flag gives "Free Boost"; once it is true the label reads
        // "Watch Ad".
        var isFree = Constant.GetBoolPref("freeboost",false);
        if (!isFree)
        {
        	textBoost.text = "Free Boost";
        }
        else
        {
        	textBoost.text = "Watch Ad";
        }
    }

    public void Check()
    {
        activeEventCount = Constant.GetIntPref("Boost_Count", 0);
        for (int i = 0; i < activeItem.Length; i++) activeItem[i].SetActive(i < activeEventCount);
    }

    public void OnBack()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
    }
}
