/*
 * Runs a limited-time event popup that grants the Santa manager either for enough collected socks
 * or through the santa in-app purchase. OnActive compares an online clock with a fixed deadline,
 * then shows the countdown, price, sock count and button art. Without internet, or after the
 * deadline, it only shows a message. The sock claim and both purchase callbacks all end in OnBuy,
 * which saves the santa flag, adds the manager and hides the popup and its icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class PopupNoel : MonoBehaviour
{
    /// <summary>
    /// Static, so other code can read whether the last OnActive found the event still running.
    /// </summary>
    public static bool eventAvaiable = true;
    public Text textCountDown;
    public Text textPrice;
    public Text textSock;
    public Text textDes;
    public GameObject iconEvent;
    public Image btImg, btImg1;

    int socks;



    /// <summary>
    /// Subscribes only while enabled. OnDisable and OnDestroy both unsubscribe, so the IAP handler
    /// is not left attached after the popup is hidden or destroyed.
    /// </summary>
    void OnEnable()
    {
        IAPManager._OnPurchaseSuccessed += IAPManager__OnPurchaseSuccessed;
    }

    void OnDisable()
    {
        IAPManager._OnPurchaseSuccessed -= IAPManager__OnPurchaseSuccessed;
    }

    void OnDestroy()
    {
        IAPManager._OnPurchaseSuccessed -= IAPManager__OnPurchaseSuccessed;
    }

    public void OnActive()
    {
        // The time comes from TimeController and is read only when it reports internet.
        if (TimeController.GetInstance().hasInternet)
        {
            DateTime limitTime = new DateTime(636831935990000000);

            DateTime curTime = TimeController.GetInstance().GetCurrentTime();

            // The event stays open while the deadline is at or after the current time.
            if (DateTime.Compare(limitTime, curTime) >= 0)
            {
                gameObject.SetActive(true);
                GameManager.instance.SetPopup(gameObject);
                TimeSpan ts = limitTime - curTime;
                StartCoroutine(CountDown(ts));
                eventAvaiable = true;

                var price = IAPManager.Instance.GetProductLocalizePrice("santa");
                // Keeps the label's existing text when no localized price is returned.
                if(price != string.Empty){
                    textPrice.text = price;
                }

                socks = Constant.GetIntPref("sock", 0);
                textSock.text = socks + "/" + DALVEREX_BaseGameDataMethodExtension.GetCostNoelEvent();
                // Picks the button sprite pair by comparing the sock count with the event cost.
                if (socks < DALVEREX_BaseGameDataMethodExtension.GetCostNoelEvent())
                {
                    btImg.sprite = GameManager.instance.buttonGray[0];
                    btImg1.sprite = GameManager.instance.buttonGray[1];
                }
                else
                {
                    btImg.sprite = GameManager.instance.buttonGray[2];
                    btImg1.sprite = GameManager.instance.buttonGray[3];
                }
                textDes.text = "Collect " + DALVEREX_BaseGameDataMethodExtension.GetCostNoelEvent() + "      \nto get free!";
                var bundle = new[]{
                   new Parameter("view",string.Empty)
                };

                Constant.LogFirebaseEvent("noel_event", bundle);
            }
            else
            {
                eventAvaiable = false;
                GameManager.instance.ShowMessage("Event ended!");
            }
        }
        else
        {
            GameManager.instance.ShowMessage("Please connect to internet!");
        }
    }

    /// <summary>
    /// Redraws once a second by subtracting one second from the starting span; it does not read the
    /// clock again. For example, 1 day 2:03:04 shows as 1d 02:03:04.
    /// </summary>
    public IEnumerator CountDown(TimeSpan ts)
    {


        while (true)
        {
            textCountDown.text = String.Format("{0}d {1:D2}:{2:D2}:{3:D2}", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);

            yield return new WaitForSeconds(1f);

            ts = ts.Subtract(TimeSpan.FromSeconds(1));
        }

    }

    public void OnClaim()
    {
        // A free claim needs at least the event cost in socks, counted as loaded in OnActive.
        if (socks >= DALVEREX_BaseGameDataMethodExtension.GetCostNoelEvent())
        {
            OnBuy();
            var bundle = new[]{
                    new Parameter("claim","collect")
                };

            Constant.LogFirebaseEvent("noel_event", bundle);
        }
        else
        {
            GameManager.instance.ShowMessage("Not enough socks!");
        }
    }

    public void OnBuyNow()
    {
        IAPManager.Instance.BuyProduct("santa");
        // Also registers a string-id callback with AdPayCallback, which ends in OnBuy just as the
        // IAP event does.
        AdPayCallback.Instance.SetCallback(IAPManager__OnPurchaseSuccessed1);
    }


    protected void IAPManager__OnPurchaseSuccessed(Product productID)
    {

        // Ordinal comparison, so only the exact santa product id triggers the grant.
        if (string.Equals(productID.definition.id, "santa", StringComparison.Ordinal))
        {
            OnBuy();
            var bundle = new[]{
                    new Parameter("claim","purchase")
                };

            Constant.LogFirebaseEvent("noel_event", bundle);
        }
    }

    protected void IAPManager__OnPurchaseSuccessed1(string productID)
    {
        if (string.Equals(productID, "santa", StringComparison.Ordinal))
        {
            OnBuy();
            var bundle = new[]{
                    new Parameter("claim","purchase")
                };

            Constant.LogFirebaseEvent("noel_event", bundle);
        }
    }

    /// <summary>
    /// Saves the santa flag before adding the manager, then hides the event icon and the popup.
    /// </summary>
    void OnBuy()
    {
        Constant.SetBoolPref("santa", true);
        var santa = new ManagerData("Santa");
        GameData.GetInstance().AddaManager(santa);
        if (GameManager.instance != null)
        {
            GameManager.instance.isSantaPack = true;
        }
        iconEvent.SetActive(false);
        gameObject.SetActive(false);
        GameManager.instance.ShowMessage("Congratulation, You got Santa Manager!");
    }

    public void OnBack()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
    }

    /// <summary>
    /// Shows a new Santa manager in the detail popup without adding it to the game data.
    /// </summary>
    public void OnClickInfo()
    {
        ManagerData managerData = new ManagerData("Santa");
        GameManager.instance.popupManagerDetail.Init(managerData, -1, true, false);
    }
}
