/*
 * Picks one boost to offer for watching a video, shows its icon, and grants it when the ad
 * finishes. Init chooses the boost from the remote bonus variant, a random roll, the day state and
 * which boosts BoostManager already has running. OnWatchVideo starts the ad, and its completion
 * callback OnDoneVideo adds the boost and notifies the chicken. Both watching and declining are
 * logged under the same analytics event, told apart by a status of 1 or 0.
 */
using System;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class PopupReward : MonoBehaviour
{
    public GameObject boostCoin, boostCash, boostDamage,boostFood;

    /// <summary>
    /// Init sets this, and the video and logging methods read it again, so Init must run before
    /// either button is pressed.
    /// </summary>
    public BoostManager.BoostType rewardType;

    public virtual void Init()
    {
        gameObject.SetActive(true);
        // The roll runs from 0 to 999, so the thresholds below act as percentages: 700 gives a 70
        // percent branch and 500 an even split.
        int rand = UnityEngine.Random.Range(0, 1000);
        // Variant 0 is the one logged as "A" below; any other value is logged as "B".
        if (RemoteConfigController.GetInstance()._BonusType == 0)
        {
            if (rand < 700)
            {
                // Each chain offers the first boost in its order whose _isBoosts flag, indexed by
                // the BoostType value, is false, so a boost that is already running is skipped. If
                // every boost in the chain is running, the popup hides itself.
                if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.COIN])
                {
                    rewardType = BoostManager.BoostType.COIN;
                }
                else if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.CASH])
                {
                    rewardType = BoostManager.BoostType.CASH;
                }
                else if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.DAMAGE])
                {
                    rewardType = BoostManager.BoostType.DAMAGE;
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                // In variant A with a roll of 700 or more, a dayStatus of 1 puts DAMAGE first; any
                // other status offers only CASH or COIN.
                if (GameManager.instance.dayStatus == 1)
                {
                    if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.DAMAGE])
                    {
                        rewardType = BoostManager.BoostType.DAMAGE;
                    }
                    else if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.CASH])
                    {
                        rewardType = BoostManager.BoostType.CASH;
                    }
                    else if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.COIN])
                    {
                        rewardType = BoostManager.BoostType.COIN;
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.CASH])
                    {
                        rewardType = BoostManager.BoostType.CASH;
                    }
                    else if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.COIN])
                    {
                        rewardType = BoostManager.BoostType.COIN;
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            // In variant B, a dayStatus of -1 splits evenly between the coin-first order and the
            // damage-first order.
            if (GameManager.instance.dayStatus == -1)
            {
                if (rand < 500)
                {
                    if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.COIN])
                    {
                        rewardType = BoostManager.BoostType.COIN;
                    }
                    else if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.CASH])
                    {
                        rewardType = BoostManager.BoostType.CASH;
                    }
                    else if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.DAMAGE])
                    {
                        rewardType = BoostManager.BoostType.DAMAGE;
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.DAMAGE])
                    {
                        rewardType = BoostManager.BoostType.DAMAGE;
                    }
                    else if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.CASH])
                    {
                        rewardType = BoostManager.BoostType.CASH;
                    }
                    else if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.COIN])
                    {
                        rewardType = BoostManager.BoostType.COIN;
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Otherwise DAMAGE leads on days divisible by 5 if it is free. For example, on Day
                // 10 with no damage boost running it is chosen, while on Day 12 it comes last,
                // after COIN and CASH.
                if (GameManager.instance.Day % 5 == 0 && !BoostManager._instance._isBoosts[(int)BoostManager.BoostType.DAMAGE])
                {
                    rewardType = BoostManager.BoostType.DAMAGE;
                }
                else if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.COIN])
                {
                    rewardType = BoostManager.BoostType.COIN;
                }
                else if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.CASH])
                {
                    rewardType = BoostManager.BoostType.CASH;
                }
                else if (!BoostManager._instance._isBoosts[(int)BoostManager.BoostType.DAMAGE])
                {
                    rewardType = BoostManager.BoostType.DAMAGE;
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
      
       
        // Exactly one icon matches rewardType; the popup's own active state still decides whether
        // anything is visible.
        boostCoin.SetActive(rewardType == BoostManager.BoostType.COIN);
        boostCash.SetActive(rewardType == BoostManager.BoostType.CASH);
        boostDamage.SetActive(rewardType == BoostManager.BoostType.DAMAGE);
        // Only a popup that the choice above left active is registered with GameManager, so a
        // hidden one is never tracked.
        if (gameObject.activeSelf)
            GameManager.instance.SetPopup(gameObject);
    }

    public void OnWatchVideo()
    {
        // OnDoneVideo runs as the completion callback. The placement name joins a fixed prefix
        // with the enum name, for example chicken_COIN.
        AdManager.ShowRewardVideo(OnDoneVideo, null, "chicken_" + rewardType);
        Parameter[] p =
        {
            new Parameter("type", "chicken_" + rewardType),
            new Parameter("betaTest", RemoteConfigController.GetInstance()._BonusType == 0 ? "A" : "B"),
            new Parameter("status", 1L),
            new Parameter("current_day", GameManager.instance.Day)
        };
        Constant.LogFirebaseEvent("ads_script", p);
    }

    public void OnDoneVideo()
    {
        // Grants the chosen boost before closing, then hands off to the chicken object.
        BoostManager._instance.AddBoost(rewardType);
        BoostManager._instance.chicken.OnDone();
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
    }


    public void Onback()
    {
        gameObject.SetActive(false);
        // A decline is logged only when an ad was ready, so status 0 counts offers turned down
        // rather than ads that could not be shown.
        if (AdManager.IsReady())
        {
            Parameter[] p =
            {
                new Parameter("type", "chicken_" + rewardType),
                new Parameter("betaTest", RemoteConfigController.GetInstance()._BonusType == 0 ? "A" : "B"),
                new Parameter("status", 0L),
                new Parameter("current_day", GameManager.instance.Day)
            };
            Constant.LogFirebaseEvent("ads_script", p);
        }
        GameManager.instance.RemovePopup(gameObject);
    }
}
