/*
 * Shows a rating prompt, saves the player's answer in preferences, and logs each opening and each
 * button press as an analytics event. Active loads the saved count of low ratings. NotGood raises
 * that count, FiveStars sets the IsRate flag at once and opens the store page, and every button
 * closes the popup and removes it from GameManager's popup tracking.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class PopupRate : MonoBehaviour
{
    private int rateCount;

    /// <summary>
    /// Reads the stored flag, which is false until one of the answers below has set it.
    /// </summary>
    public static bool IsRate()
    {
        return Constant.GetBoolPref("IsRate", false);
    }

    public void Active()
    {
        rateCount = Constant.GetIntPref("rateCount", 0);
        gameObject.SetActive(true);
        GameManager.instance.SetPopup(gameObject);
        Parameter[] p =
        {
            new Parameter("screen", "mine"),
            new Parameter("ui", "rate"),
            new Parameter("first_seasion", Splash.session < 2 ? 1 : 0)
        };
        Constant.LogFirebaseEvent("seasion_action", p);
    }

    public void NotGood()
    {
        GameManager.instance.ShowMessage("Thankyou for your review!");
        rateCount++;
        Constant.SetIntPref("rateCount", rateCount);
        // Three low ratings count the same as a five-star answer: a saved count of 2 plus one more
        // press stores 3 and sets IsRate true.
        if (rateCount >= 3)
        {
            Constant.SetBoolPref("IsRate", true);
        }
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
        Parameter[] p =
        {
            new Parameter("button_click", "1_4stars")
        };
        Constant.LogFirebaseEvent("rate", p);
    }

    public void FiveStars()
    {
        Application.OpenURL("market://details?id=com.razyaxidleycoonbasketballgames");
        Constant.SetBoolPref("IsRate", true);
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
        Parameter[] p =
        {
            new Parameter("button_click", "5stars")
        };
        Constant.LogFirebaseEvent("rate", p);
    }

    public void OnBack()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
        Parameter[] p =
        {
            new Parameter("button_click", "later")
        };
        Constant.LogFirebaseEvent("rate", p);
    }
}
