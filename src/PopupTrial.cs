/*
 * Shows a popup offering the starter pack, the dog boost or the gun boost, with buttons to buy it,
 * claim it once for free, or try it by watching a video up to a daily limit. Init resets the
 * counter for that type when the day has changed, loads it, and lays out the buttons. OnTrialClick
 * plays the ad, and OnDoneVideo grants the boost, counts the use and closes the popup. The
 * counters and the day of their last reset are stored in preferences per boost type.
 */
using System;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class PopupTrial : MonoBehaviour
{
    public GameObject starterView;
    public GameObject dogView;
    public GameObject gunView;

    public GameObject btBuy;
    public GameObject btTrial;
    public GameObject btFree;
    private BtBoostTrial.BOOST_TYPE boostType;

    /// <summary>
    /// These counts are static, so every instance shares them; each Init reloads the relevant one
    /// from preferences.
    /// </summary>
    static int boostTimeDog = 0;
    private static int boostTimeGun = 0;

    /// <summary>
    /// Each Init replaces this with the TRY_DOG ad limit, which caps both the dog and the gun
    /// trials.
    /// </summary>
    private int ADS_TIME_MAX = 4;
    private readonly int ADS_TIME_REMAIN = 43200;


    private int GetSaveDay(BtBoostTrial.BOOST_TYPE pType)
    {
        return Constant.GetIntPref("saveAdsDay" + pType, -1);
    }

    private void GetBoostTime(BtBoostTrial.BOOST_TYPE pType)
    {
        if (pType == BtBoostTrial.BOOST_TYPE.DOG)
        {
            boostTimeDog = Constant.GetIntPref("BoostTimeDog", 0);
        }
        else if (pType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
        {
            boostTimeGun = Constant.GetIntPref("BoostTimeGun", 0);
        }
    }

    private void AddBoostTime(BtBoostTrial.BOOST_TYPE pType)
    {
        if (pType == BtBoostTrial.BOOST_TYPE.DOG)
        {
            boostTimeDog++;
            Constant.SetIntPref("BoostTimeDog", boostTimeDog);
        }
        else if (pType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
        {
            boostTimeGun++;
            Constant.SetIntPref("BoostTimeGun", boostTimeGun);
        }
    }

    /// <summary>
    /// Compares the day of the month. A saved 14 and a current 15 clear the counter and save 15,
    /// while another call on the same day keeps it.
    /// </summary>
    private void CheckDay(BtBoostTrial.BOOST_TYPE pType)
    {
        int savedDay = GetSaveDay(pType);
        var currentDay = DateTime.Now.Day;
        if (savedDay != currentDay)
        {
            if (pType == BtBoostTrial.BOOST_TYPE.DOG)
            {
                boostTimeDog = 0;
                Constant.SetIntPref("BoostTimeDog", 0);
            }
            else if (pType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
            {
                boostTimeGun = 0;
                Constant.SetIntPref("BoostTimeGun", 0);
            }

            Constant.SetIntPref("saveAdsDay" + pType, currentDay);
        }
    }

    public void OnStarterClick()
    {
        Init(BtBoostTrial.BOOST_TYPE.STARTER);
    }

    public void OnDogClick()
    {
        Init(BtBoostTrial.BOOST_TYPE.DOG);
    }

    public void OnGunClick()
    {
        Init(BtBoostTrial.BOOST_TYPE.TAP_DAMAGE);
    }

    public void Init(BtBoostTrial.BOOST_TYPE pType)
    {
        ADS_TIME_MAX = DALVEREX_BaseGameDataMethodExtension.GetLimitedAdsUse(DALVEREX_BaseGameData.TypeADSPosition.TRY_DOG);
        boostType = pType;
        // Must run before GetBoostTime, so that the reset counter of a new day is what gets
        // loaded.
        CheckDay(pType);
        GetBoostTime(pType);
        gameObject.SetActive(true);
        starterView.SetActive(false);
        dogView.SetActive(false);
        gunView.SetActive(false);

        // This flag is false until the free claim for this type has been used, so the free button
        // is the first offer.
        bool isFree = Constant.GetBoolPref("free_" + pType, false);


        if (pType == BtBoostTrial.BOOST_TYPE.STARTER)
        {
            starterView.SetActive(true);

            // The starter pack can only be bought, so the buy button is centred at x 0.
            btBuy.transform.localPosition = new Vector3(0, btBuy.transform.localPosition.y, 0f);
            btTrial.gameObject.SetActive(false);
            btFree.gameObject.SetActive(false);
        }
        else if (pType == BtBoostTrial.BOOST_TYPE.DOG)
        {
            dogView.SetActive(true);

            btFree.gameObject.SetActive(!isFree);

            // Before the free claim is used, the free button takes the trial button's place and
            // the buy button moves to the side.
            if (!isFree)
            {
                btTrial.gameObject.SetActive(false);
                btBuy.transform.localPosition = new Vector3(120, btBuy.transform.localPosition.y, 0f);
            }
            else
            {
                // After the free claim, a trial is offered while today's count is under the limit
                // and an ad is ready. With a limit of 4 and 3 uses the trial shows; after the next
                // video the count is 4, which hides it and recentres the buy button.
                if (boostTimeDog < ADS_TIME_MAX && AdManager.IsReady())
                {
                    btBuy.transform.localPosition = new Vector3(120, btBuy.transform.localPosition.y, 0f);
                    btTrial.gameObject.SetActive(true);
                }
                else
                {
                    btBuy.transform.localPosition = new Vector3(0, btBuy.transform.localPosition.y, 0f);
                    btTrial.gameObject.SetActive(false);
                }
            }
        }
        else if (pType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
        {
            gunView.SetActive(true);

            btFree.gameObject.SetActive(!isFree);

            if (!isFree)
            {
                btTrial.gameObject.SetActive(false);
                btBuy.transform.localPosition = new Vector3(120, btBuy.transform.localPosition.y, 0f);
            }
            else
            {
                if (boostTimeGun < ADS_TIME_MAX && AdManager.IsReady())
                {
                    btBuy.transform.localPosition = new Vector3(120, btBuy.transform.localPosition.y, 0f);
                    btTrial.gameObject.SetActive(true);
                }
                else
                {
                    btBuy.transform.localPosition = new Vector3(0, btBuy.transform.localPosition.y, 0f);
                    btTrial.gameObject.SetActive(false);
                }
            }
        }

        GameManager.instance.SetPopup(gameObject);
        SoundManager.PlaySound("popup");
    }

    /// <summary>
    /// Each view carries its own ShopItem, and the purchase is passed to it.
    /// </summary>
    public void OnBuyClick()
    {
        if (boostType == BtBoostTrial.BOOST_TYPE.DOG)
        {
            dogView.GetComponent<ShopItem>().OnClick();
        }
        else if (boostType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
        {
            gunView.GetComponent<ShopItem>().OnClick();
        }
        else if (boostType == BtBoostTrial.BOOST_TYPE.STARTER)
        {
            starterView.GetComponent<ShopItem>().OnClick();
        }
    }

    public void OnFreeClick()
    {
        // Marks the free claim as used and grants the boost without an ad; this also adds one to
        // today's trial count.
        Constant.SetBoolPref("free_" + boostType, true);
        OnDoneVideo();
    }

    public void OnTrialClick()
    {
        if (AdManager.IsReady())
        {
            if (boostType == BtBoostTrial.BOOST_TYPE.DOG)
            {
                AdManager.ShowRewardVideo(OnDoneVideo, null, "try_dog");
              
            }
            else if (boostType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
            {
                AdManager.ShowRewardVideo(OnDoneVideo, null, "try_gun");
              
            }
        }
    }


    private void OnDoneVideo()
    {
        // Dog trials grant the DOG boost and gun trials grant AUTO_TAP; any other type does
        // nothing here and leaves the popup open.
        if (boostType == BtBoostTrial.BOOST_TYPE.DOG)
        {
            AddBoostTime(BtBoostTrial.BOOST_TYPE.DOG);
            BoostManager._instance.AddBoost(BoostManager.BoostType.DOG);
            OnBack();
        }
        else if (boostType == BtBoostTrial.BOOST_TYPE.TAP_DAMAGE)
        {
            AddBoostTime(BtBoostTrial.BOOST_TYPE.TAP_DAMAGE);
            BoostManager._instance.AddBoost(BoostManager.BoostType.AUTO_TAP);
            OnBack();
        }
    }

    public void OnBack()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
    }
}
