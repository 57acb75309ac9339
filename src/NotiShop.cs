/*
 * Shows a shop reminder object when an ad reward is due: at once for a player who finished the
 * tutorial with no recorded ad count, otherwise once the saved ads_time has passed.
 */
using System;
using UnityEngine;

public class NotiShop : MonoBehaviour {
    public GameObject noty;

    /// <summary>
    /// Six hours in seconds.
    /// </summary>
    private const double TIME_SHOP = 21600;

	// Use this for initialization
	void Start () {
        int adsCount = Constant.GetIntPref("ads_count", 0);
        bool isManagerTut = Constant.GetBoolPref("manager_tut", false);
        if (adsCount < 1 && isManagerTut)
        {
            noty.SetActive(true);
            return;
        }
        Check();
    }

    private void Check()
    {
        DateTime date = GetTimeAds();
        TimeSpan timeSpan = date - DateTime.Now;
        if (timeSpan.TotalSeconds <= 0)
        {
            noty.SetActive(true);
        }
    }
	DateTime GetTimeAds(){
		string date= Constant.GetStringPref("ads_time", string.Empty);
		if(date==string.Empty){
			// With no saved time the reward counts as six hours away, so the reminder stays
			// hidden.
			return DateTime.Now.AddSeconds(TIME_SHOP);
		}		
		var adsTime = Convert.ToDateTime(date);
		TimeSpan timeDifference = adsTime - DateTime.Now;			
		// Saved times more than six hours ahead are clamped to six hours from now.
		if(timeDifference.TotalSeconds > TIME_SHOP){
			adsTime = DateTime.Now.AddSeconds (TIME_SHOP);
		}
		return adsTime;
	}
    
}
