/*
 * Drives a single shop tile in a Unity shop, with every behaviour chosen by the inspector-set
 * itemType. OnEnable fills the labels, either with IAPManager's localized store prices or with
 * coin amounts computed from current income. It also subscribes store-backed tiles to
 * IAPManager._OnPurchaseSuccessed and loads the remaining rewarded-ad count from prefs. OnClick
 * starts a store purchase, opens a confirmation for coin packs, or grants chests at once, and
 * every confirmed route ends in OnBuy, which grants rewards, saves ownership flags and hides
 * one-time packs. Rewarded videos count down through OnWatchAds and OnWatchAdsDone until OnBuyAds
 * grants the pack without a store purchase, and OnDisable and OnDestroy remove the subscription.
 */
using UnityEngine.Purchasing;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

/// <summary>
/// One component type serves every kind of shop tile: each lifecycle and button method switches on
/// itemType, so adding a pack means adding a case to OnEnable, OnClick, OnBuy and both purchase
/// handlers, plus OnDisable and OnDestroy if it subscribes.
/// </summary>
public class ShopItem : MonoBehaviour
{
    /// <summary>
    /// The numeric value of each entry matters. Cash packs and the final fallback in both purchase
    /// handlers cast itemType to int to index IAPManager.Instance.ProductIDsComsubable, so
    /// CASH_PACK1 reads index 0 and CASH_PACK6 reads index 5; inserting or reordering entries
    /// before them changes which product ID is bought and matched.
    /// </summary>
    public enum ItemType
    {
        CASH_PACK1,
        CASH_PACK2,
        CASH_PACK3,
        CASH_PACK4,
        CASH_PACK5,
        CASH_PACK6,
        COIN_PACK1,
        COIN_PACK2,
        COIN_PACK3,
        CHEST_PACK1,
        CHEST_PACK2,
        CHEST_PACK3,
        FREE_CASH,
        DOG_PACK,
        START_PACK,
        ADVANCE_PACK,
        AUTO_PACK,
        AUTO_PACK1,
        AUTO_PACK2,
        GIRL_PACK1,
        GIRL_PACK2,
        GIRL_PACK3,
        
    }
    /// <summary>
    /// Set per tile in the inspector; it picks the branch taken in every switch below.
    /// </summary>
    public ItemType itemType;
    /// <summary>
    /// For cash packs this is the cash added on purchase. For chest packs it is both the price
    /// shown in OnEnable and the amount passed to chestInfo in OnBuy.
    /// </summary>
    public int purchaseValue = 0;
    public Text textPrice;
    public Text textName;
    public Text textValue;
    public Text textAdsValue;
    public GameObject btAds;
    /// <summary>
    /// Coin amount for coin packs, computed in OnEnable from current income and granted in OnBuy.
    /// Because it is only recomputed on enable, a purchase gives the amount shown when the tile
    /// opened, not the income at the moment of buying.
    /// </summary>
    double value = 0;
    /// <summary>
    /// Rewarded videos still needed before OnBuyAds unlocks the pack. One-time packs overwrite it
    /// from their own pref on every enable; the field default of 10 applies only to types that
    /// never read a pref.
    /// </summary>
    int adsNumber = 10;
    // Start is called before the first frame update
    private void Start()
    {
        // The ad button is optional; tiles without one skip the visibility check entirely.
        if (btAds != null)
        {
            int day = Constant.GetIntPref("realDay", 0);
            int iap = Constant.GetIntPref("iap_score", 0);
            // The button shows only when remote config's _NotSpend flag is set, the stored realDay
            // is above 1 and iap_score is still 0. For example, day 2 with iap 0 shows it, while
            // day 1 or any recorded score hides it.
            if (RemoteConfigController.GetInstance()._NotSpend && day > 1 && iap == 0)
            {
                btAds.SetActive(true);
            }
            else
            {
                btAds.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Opens the manager detail popup for a manager built from the given name, passing -1 and true
    /// to Init unchanged.
    /// </summary>
    public void OnShowReview(string name)
    {
        ManagerData data = new ManagerData(name);
        GameManager.instance.popupManagerDetail.Init(data, -1, true);
    }

    /// <summary>
    /// Runs every time the tile becomes active, so prices and coin values are refreshed each time
    /// the shop opens. The subscriptions made here are balanced by the removals in OnDisable, which
    /// cover the same set of types.
    /// </summary>
    void OnEnable()
    {
        switch (itemType)
        {
            case ItemType.CASH_PACK1:
            case ItemType.CASH_PACK2:
            case ItemType.CASH_PACK3:
            case ItemType.CASH_PACK4:
            case ItemType.CASH_PACK5:
            case ItemType.CASH_PACK6:
                // The enum's int value selects the product ID, so CASH_PACK3 asks for the price of
                // ProductIDsComsubable[2].
                string priceString = IAPManager.Instance.GetProductLocalizePrice(IAPManager.Instance.ProductIDsComsubable[(int)itemType]);
                // Store-backed tiles listen for purchase success only while enabled, which is how
                // a completed store purchase reaches OnBuy.
                IAPManager._OnPurchaseSuccessed += IAPManager__OnPurchaseSuccessed;
                // An empty price string leaves the label as authored in the prefab rather than
                // blanking it.
                if (!priceString.Equals(string.Empty))
                {
                    textPrice.GetComponent<Text>().text = priceString;
                }
                else
                {
                }
                break;
            case ItemType.COIN_PACK1:
                value = GameManager.instance.GetCurrentIncome()*9000;
                textValue.GetComponent<Text>().text = "+"+Constant.ToDoubleString(value);
                break;
            case ItemType.COIN_PACK2:
                // Coin pack 2 is worth 72000 times income, eight times pack 1, against a cash cost
                // of 250 rather than 50.
                value = GameManager.instance.GetCurrentIncome() * 72000;
                textValue.GetComponent<Text>().text = "+" + Constant.ToDoubleString(value);
                break;
            case ItemType.COIN_PACK3:
                // Coin pack 3 is worth 180000 times income, twenty times pack 1, for 500 cash.
                value = GameManager.instance.GetCurrentIncome() * 180000;
                textValue.GetComponent<Text>().text = "+" + Constant.ToDoubleString(value);
                break;
            case ItemType.CHEST_PACK1:
            case ItemType.CHEST_PACK2:
                // Chest packs 1 and 2 cost in-game currency, so the label shows purchaseValue with
                // group separators from the "N0" format, such as 1500 shown as "1,500" in an
                // English culture.
                textPrice.GetComponent<Text>().text = purchaseValue.ToString("N0");
                break;
            case ItemType.CHEST_PACK3:
                // Chest pack 3 shows a store price under a fixed product ID, but no
                // purchase-success subscription is made for it here, and its click goes straight
                // to OnBuy.
                string chestPrice = IAPManager.Instance.GetProductLocalizePrice("chest_pack3");
                if (!chestPrice.Equals(string.Empty))
                {
                    textPrice.GetComponent<Text>().text = chestPrice;
                }
                else
                {
                }
                break;
            case ItemType.DOG_PACK:
                // Subscribes before checking ownership. If the pack is already owned, the
                // SetActive(false) below runs OnDisable, which removes this handler again at once.
                IAPManager._OnPurchaseSuccessed += IAPManager__OnPurchaseSuccessed;
                // Unowned packs show the localized store price; owned packs get a status label and
                // the tile hides itself.
                if (!GameManager.instance.isDogPack)
                {
                    string dogPrice = IAPManager.Instance.GetProductLocalizePrice("dog_pack");
                    if (!dogPrice.Equals(string.Empty))
                    {
                        textPrice.GetComponent<Text>().text = dogPrice;
                    }
                    else
                    {
                    }
                }
                else
                {
                    textPrice.GetComponent<Text>().text = "Actived";
                    this.gameObject.SetActive(false);
                }
                // The ad counter is loaded whether or not the pack is owned, with 20 videos as the
                // default until a value has been saved.
                adsNumber = Constant.GetIntPref("dog_ads", 20);
                break;
            case ItemType.START_PACK:
                IAPManager._OnPurchaseSuccessed += IAPManager__OnPurchaseSuccessed;
                if (!GameManager.instance.isStartPack)
                {
                    string startPrice = IAPManager.Instance.GetProductLocalizePrice("start_pack");
                    if (!startPrice.Equals(string.Empty))
                    {
                        textPrice.GetComponent<Text>().text = startPrice;
                    }
                    else
                    {
                    }
                }
                else
                {
                    textPrice.GetComponent<Text>().text = "Bought";
                    this.gameObject.SetActive(false);
                }
                // The start pack needs 15 videos until a count has been saved under start_ads.
                adsNumber = Constant.GetIntPref("start_ads", 15);
               
                break;
            case ItemType.ADVANCE_PACK:
                IAPManager._OnPurchaseSuccessed += IAPManager__OnPurchaseSuccessed;
                if (!GameManager.instance.isAdvancePack)
                {
                    string advancePrice = IAPManager.Instance.GetProductLocalizePrice("advance_pack");
                    if (!advancePrice.Equals(string.Empty))
                    {
                        textPrice.GetComponent<Text>().text = advancePrice;
                    }
                    else
                    {
                    }
                }
                else
                {
                    textPrice.GetComponent<Text>().text = "Bought";
                    this.gameObject.SetActive(false);
                }
                // The advance pack defaults to 30 videos until advance_ads has been saved.
                adsNumber = Constant.GetIntPref("advance_ads", 30);
                break;
            case ItemType.AUTO_PACK:
                IAPManager._OnPurchaseSuccessed += IAPManager__OnPurchaseSuccessed;
                // The auto pack's description is built from remote config's gun damage value,
                // labelled as taps per second.
                textValue.GetComponent<Text>().text = "Dps: "+ RemoteConfigController.GetInstance()._GunDamage + " taps/s.";
                if (!GameManager.instance.isAutoPack)
                {
                    string autoPrice = IAPManager.Instance.GetProductLocalizePrice("auto_pack");
                    if (!autoPrice.Equals(string.Empty))
                    {
                        textPrice.GetComponent<Text>().text = autoPrice;
                    }
                    else
                    {
                    }
                }
                else
                {
                    textPrice.GetComponent<Text>().text = "Bought";
                    this.gameObject.SetActive(false);
                }
                // The auto pack defaults to 15 videos until auto_ads has been saved.
                adsNumber = Constant.GetIntPref("auto_ads", 15);
                break;
            case ItemType.GIRL_PACK1:
                IAPManager._OnPurchaseSuccessed += IAPManager__OnPurchaseSuccessed;
                if (!GameManager.instance.isGirlPack1)
                {
                    // Each girl pack uses its own product ID, girl1 to girl3, and its own
                    // ownership flag and ad pref, with the same owned and unowned handling as the
                    // other one-time packs.
                    string advancePrice = IAPManager.Instance.GetProductLocalizePrice("girl1");
                    if (!advancePrice.Equals(string.Empty))
                    {
                        textPrice.GetComponent<Text>().text = advancePrice;
                    }
                    else
                    {
                    }
                }
                else
                {
                    textPrice.GetComponent<Text>().text = "Bought";
                    this.gameObject.SetActive(false);
                }
                // Girl packs default to 30 videos, saved under girl1_ads, girl2_ads and girl3_ads.
                adsNumber = Constant.GetIntPref("girl1_ads", 30);
                break;
            case ItemType.GIRL_PACK2:
                IAPManager._OnPurchaseSuccessed += IAPManager__OnPurchaseSuccessed;
                if (!GameManager.instance.isGirlPack2)
                {
                    string advancePrice = IAPManager.Instance.GetProductLocalizePrice("girl2");
                    if (!advancePrice.Equals(string.Empty))
                    {
                        textPrice.GetComponent<Text>().text = advancePrice;
                    }
                    else
                    {
                    }
                }
                else
                {
                    textPrice.GetComponent<Text>().text = "Bought";
                    this.gameObject.SetActive(false);
                }
                adsNumber = Constant.GetIntPref("girl2_ads", 30);
                break;
            case ItemType.GIRL_PACK3:
                IAPManager._OnPurchaseSuccessed += IAPManager__OnPurchaseSuccessed;
                if (!GameManager.instance.isGirlPack3)
                {
                    string advancePrice = IAPManager.Instance.GetProductLocalizePrice("girl3");
                    if (!advancePrice.Equals(string.Empty))
                    {
                        textPrice.GetComponent<Text>().text = advancePrice;
                    }
                    else
                    {
                    }
                }
                else
                {
                    textPrice.GetComponent<Text>().text = "Bought";
                    this.gameObject.SetActive(false);
                }
                adsNumber = Constant.GetIntPref("girl3_ads", 30);
                break;
        }
        // Only tiles with an ad counter label show the count. A count of 0 or below reads "Get
        // Free", which tells the player the next tap on the ad button grants the pack.
        if(textAdsValue != null){
            if (adsNumber > 0)
            {
                textAdsValue.text = adsNumber.ToString();
            }
            else
            {
                textAdsValue.text = "Get Free";
            }
        }
    }

    /// <summary>
    /// Ad button handler. While videos remain, a video is shown only if AdManager reports one
    /// ready, and nothing happens otherwise. Once the count reaches 0, the pack is granted straight
    /// away through OnBuyAds.
    /// </summary>
    public void OnWatchAds()
    {
        if (adsNumber > 0)
        {
            if (AdManager.IsReady())
            {
                // The placement name is "ads_" plus the enum name, for example "ads_DOG_PACK".
                // OnWatchAdsDone is passed as the reward callback, and null as the second
                // argument.
                AdManager.ShowRewardVideo(OnWatchAdsDone, null, "ads_" + itemType.ToString());
            }
        }
        else
        {
            OnBuyAds();
        }
    }

    /// <summary>
    /// Reward callback: uses up one video, updates the label and saves the new count under the
    /// pack's key, so progress survives restarts. For example, a start pack at 15 becomes 14 and is
    /// written to start_ads.
    /// </summary>
    void OnWatchAdsDone()
    {
        // This does not grant the pack even when the count reaches 0; the grant happens only on
        // the next OnWatchAds tap, which then calls OnBuyAds.
        adsNumber--;
        if (adsNumber > 0)
        {
            textAdsValue.text = adsNumber.ToString();
        }
        else
        {
            textAdsValue.text = "Get Free";
        }
        // Only the one-time packs save their count; other types keep it in memory only.
        switch (itemType)
        {
            case ItemType.DOG_PACK:
                Constant.SetIntPref("dog_ads", adsNumber);
                break;
            case ItemType.START_PACK:
                Constant.SetIntPref("start_ads", adsNumber);
                break;
            case ItemType.ADVANCE_PACK:
                Constant.SetIntPref("advance_ads", adsNumber);
                break;
            case ItemType.AUTO_PACK:
                Constant.SetIntPref("auto_ads", adsNumber);
                break;
            case ItemType.GIRL_PACK1:
                Constant.SetIntPref("girl1_ads", adsNumber);
                break;
            case ItemType.GIRL_PACK2:
                Constant.SetIntPref("girl2_ads", adsNumber);
                break;
            case ItemType.GIRL_PACK3:
                Constant.SetIntPref("girl3_ads", adsNumber);
                break;
        }
    }

    /// <summary>
    /// Handler for IAPManager's purchase-success event. Every enabled store tile receives every
    /// event, so each one compares the product ID, ignoring case, with its own and calls OnBuy only
    /// on a match. This keeps a cash pack purchase from also granting, say, the dog pack on another
    /// tile.
    /// </summary>
    protected void IAPManager__OnPurchaseSuccessed(Product productID)
    {
        if (itemType == ItemType.START_PACK)
        {
            if (string.Equals(productID.definition.id, "start_pack", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (itemType == ItemType.ADVANCE_PACK)
        {
            if (string.Equals(productID.definition.id, "advance_pack", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (itemType == ItemType.GIRL_PACK1)
        {
            if (string.Equals(productID.definition.id, "girl1", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (itemType == ItemType.GIRL_PACK2)
        {
            if (string.Equals(productID.definition.id, "girl2", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (itemType == ItemType.GIRL_PACK3)
        {
            if (string.Equals(productID.definition.id, "girl3", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (itemType == ItemType.DOG_PACK)
        {
            if (string.Equals(productID.definition.id, "dog_pack", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (itemType == ItemType.AUTO_PACK)
        {
            // The auto pack tile accepts any of three product IDs, auto_pack, auto_pack1 and
            // auto_pack2, even though OnClick only ever buys auto_pack.
            if (string.Equals(productID.definition.id, "auto_pack", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }else if (string.Equals(productID.definition.id, "auto_pack1", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }else if (string.Equals(productID.definition.id, "auto_pack2", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (string.Equals(productID.definition.id, IAPManager.Instance.ProductIDsComsubable[(int)itemType], System.StringComparison.OrdinalIgnoreCase))
        {
            OnBuy();
        } 
    }

    /// <summary>
    /// Removes the event handler for exactly the types that subscribe in OnEnable. Removing a
    /// handler that is not attached leaves a C# event unchanged, so repeated removal is harmless.
    /// </summary>
    private void OnDisable()
    {
        switch (itemType)
        {
            case ItemType.CASH_PACK1:
            case ItemType.CASH_PACK2:
            case ItemType.CASH_PACK3:
            case ItemType.CASH_PACK4:
            case ItemType.CASH_PACK5:
            case ItemType.CASH_PACK6:
            case ItemType.DOG_PACK:
            case ItemType.START_PACK:
            case ItemType.ADVANCE_PACK:
            case ItemType.AUTO_PACK:
            case ItemType.GIRL_PACK1:
            case ItemType.GIRL_PACK2:
            case ItemType.GIRL_PACK3:
                IAPManager._OnPurchaseSuccessed -= IAPManager__OnPurchaseSuccessed;
                break;
        }
    }

    /// <summary>
    /// Mirrors OnDisable, so the static event never keeps a destroyed tile as a listener. If
    /// OnDisable already ran, this second removal does nothing.
    /// </summary>
    private void OnDestroy()
    {
        switch (itemType)
        {
            case ItemType.CASH_PACK1:
            case ItemType.CASH_PACK2:
            case ItemType.CASH_PACK3:
            case ItemType.CASH_PACK4:
            case ItemType.CASH_PACK5:
            case ItemType.CASH_PACK6:
            case ItemType.DOG_PACK:
            case ItemType.START_PACK:
            case ItemType.ADVANCE_PACK:
            case ItemType.AUTO_PACK:
            case ItemType.GIRL_PACK1:
            case ItemType.GIRL_PACK2:
            case ItemType.GIRL_PACK3:
                IAPManager._OnPurchaseSuccessed -= IAPManager__OnPurchaseSuccessed;
                break;
        }
    }

    private void OnTienChanged()
    {
    }

    /// <summary>
    /// Buy button handler. Store packs start a purchase, coin packs check cash and ask for
    /// confirmation, and chest packs go straight to OnBuy.
    /// </summary>
    public virtual void OnClick()
    {
        switch (itemType)
        {
            case ItemType.CASH_PACK1:
            case ItemType.CASH_PACK2:
            case ItemType.CASH_PACK3:
            case ItemType.CASH_PACK4:
            case ItemType.CASH_PACK5:
            case ItemType.CASH_PACK6:
                // Two confirmation routes are set up: the purchase-success event subscribed in
                // OnEnable, and this string callback registered with AdPayCallback. Both end in
                // OnBuy.
                IAPManager.Instance.BuyProduct(IAPManager.Instance.ProductIDsComsubable[(int)itemType]);
                AdPayCallback.Instance.SetCallback(IAPManager__OnPurchaseSuccessed1);
                break;
            case ItemType.COIN_PACK1:
                // Coin packs cost 50, 250 and 500 cash. This check only gives early feedback;
                // OnBuy checks and deducts the cash again after confirmation.
                if (VangManager.GetInstance().TotalTien < 50)
                {
                    GameManager.instance.ShowMessage("Not enough cash");
                }
                else
                {
                    // OnBuy is handed to the confirmation popup as its accept action, so nothing
                    // is spent unless the player confirms.
                    GameManager.instance.popupConfirm.Init("Confirmation", "Do you want to buy " + textName.text, OnBuy);
                }
                break;
            case ItemType.COIN_PACK2:

                if (VangManager.GetInstance().TotalTien < 250)
                {
                    GameManager.instance.ShowMessage("Not enough cash");
                }
                else
                {
                    GameManager.instance.popupConfirm.Init("Confirmation", "Do you want to buy " + textName.text, OnBuy);
                }
                break;
            case ItemType.COIN_PACK3:
                if (VangManager.GetInstance().TotalTien < 500)
                {
                    GameManager.instance.ShowMessage("Not enough cash");
                }
                else
                {
                    GameManager.instance.popupConfirm.Init("Confirmation", "Do you want to buy " + textName.text, OnBuy);
                }
                break;
            case ItemType.CHEST_PACK1:
            case ItemType.CHEST_PACK2:
            case ItemType.CHEST_PACK3:
                
                // Chest packs skip any check here; OnBuy passes the tile's type and price to
                // chestInfo.
                OnBuy();
                break;
                 
            case ItemType.DOG_PACK:
                // An already owned pack ignores the click instead of starting a second store
                // purchase.
                if (!GameManager.instance.isDogPack)
                {
                    IAPManager.Instance.BuyProduct("dog_pack");
                    AdPayCallback.Instance.SetCallback(IAPManager__OnPurchaseSuccessed1);
                }
                break;
            case ItemType.START_PACK:
                if (!GameManager.instance.isStartPack)
                {
                    IAPManager.Instance.BuyProduct("start_pack");
                    AdPayCallback.Instance.SetCallback(IAPManager__OnPurchaseSuccessed1);
                    
                }
                break;
            case ItemType.ADVANCE_PACK:
                if (!GameManager.instance.isAdvancePack)
                {
                    IAPManager.Instance.BuyProduct("advance_pack");
                    AdPayCallback.Instance.SetCallback(IAPManager__OnPurchaseSuccessed1);
                    
                }
                break;
            case ItemType.AUTO_PACK:
                if (!GameManager.instance.isAutoPack)
                {
                    IAPManager.Instance.BuyProduct("auto_pack");
                    AdPayCallback.Instance.SetCallback(IAPManager__OnPurchaseSuccessed1);
                }
                break;
            case ItemType.GIRL_PACK1:
                if (!GameManager.instance.isGirlPack1)
                {
                    IAPManager.Instance.BuyProduct("girl1");
                    AdPayCallback.Instance.SetCallback(IAPManager__OnPurchaseSuccessed1);
                }
                break;
            case ItemType.GIRL_PACK2:
                if (!GameManager.instance.isGirlPack2)
                {
                    IAPManager.Instance.BuyProduct("girl2");
                    AdPayCallback.Instance.SetCallback(IAPManager__OnPurchaseSuccessed1);
                }
                break;
            case ItemType.GIRL_PACK3:
                if (!GameManager.instance.isGirlPack3)
                {
                    IAPManager.Instance.BuyProduct("girl3");
                    AdPayCallback.Instance.SetCallback(IAPManager__OnPurchaseSuccessed1);
                }
                break;
        }
    }

    /// <summary>
    /// Ad-unlock grant for one-time packs. It repeats OnBuy's rewards and flag updates but never
    /// calls IAPManager.Instance.AddIAPItem. Only the dog, start, advance and girl packs have a
    /// case here; any other type leaves this method without effect.
    /// </summary>
    public virtual void OnBuyAds()
    {
        switch (itemType)
        {
            case ItemType.DOG_PACK:
                if (!GameManager.instance.isDogPack)
                {
                    // The flag is saved to prefs and set on GameManager, so both this session and
                    // later ones treat the pack as owned. That is what the ownership guards in
                    // OnClick, OnBuy and here test.
                    Constant.SetBoolPref("dog_pack", true);
                    GameManager.instance.isDogPack = true;
                    textPrice.GetComponent<Text>().text = "Active";
                    GameManager.instance.popupPurchaseComplete.Init(ItemType.DOG_PACK);
                    // If the trial popup is open, it is closed as part of the grant.
                    if (GameManager.instance.popupTrial.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.popupTrial.OnBack();
                    }
                    // Hiding the tile runs OnDisable, which removes its purchase handler.
                    this.gameObject.SetActive(false);
                }
                break;
            case ItemType.START_PACK:
                if (!GameManager.instance.isStartPack)
                {
                    Constant.SetBoolPref("start_pack", true);
                    GameManager.instance.isStartPack = true;
                    textPrice.GetComponent<Text>().text = "Bought";
                    // The start pack adds 150 cash and a named manager through GameData.
                    VangManager.GetInstance().TotalTien += 150;
                    ManagerData stdata = new ManagerData("Captain Z");
                    GameData.GetInstance().AddaManager(stdata);
                    GameManager.instance.ShowMessage("Purchase successful!");
                    GameManager.instance.popupPurchaseComplete.Init(ItemType.START_PACK);
                    if (GameManager.instance.popupTrial.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.popupTrial.OnBack();
                    }
                    this.gameObject.SetActive(false);
                }
                break;
            case ItemType.ADVANCE_PACK:
                if (!GameManager.instance.isAdvancePack)
                {
                    Constant.SetBoolPref("advance_pack", true);
                    GameManager.instance.isAdvancePack = true;
                    textPrice.GetComponent<Text>().text = "Bought";
                    // The advance pack adds 400 cash and a different named manager.
                    VangManager.GetInstance().TotalTien += 400;
                    ManagerData stdata = new ManagerData("Black Thunder");
                    GameData.GetInstance().AddaManager(stdata);
                    GameManager.instance.ShowMessage("Purchase successful!");
                    GameManager.instance.popupPurchaseComplete.Init(ItemType.ADVANCE_PACK);
                    if (GameManager.instance.popupTrial.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.popupTrial.OnBack();
                    }
                    this.gameObject.SetActive(false);
                }
                break;
            case ItemType.GIRL_PACK1:
                if (!GameManager.instance.isGirlPack1)
                {
                    Constant.SetBoolPref("girl_pack1", true);
                    GameManager.instance.isGirlPack1 = true;
                    textPrice.GetComponent<Text>().text = "Bought";
                    // Each girl pack adds 400 cash and a manager built from its own name, girl1 to
                    // girl3.
                    VangManager.GetInstance().TotalTien += 400;
                    ManagerData stdata = new ManagerData("girl1");
                    GameData.GetInstance().AddaManager(stdata);
                    GameManager.instance.ShowMessage("Purchase successful!");
                    GameManager.instance.popupPurchaseComplete.Init(ItemType.GIRL_PACK1);
                    if (GameManager.instance.popupTrial.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.popupTrial.OnBack();
                    }
                    this.gameObject.SetActive(false);
                }
                break;
            case ItemType.GIRL_PACK2:
                if (!GameManager.instance.isGirlPack2)
                {
                    Constant.SetBoolPref("girl_pack2", true);
                    GameManager.instance.isGirlPack2 = true;
                    textPrice.GetComponent<Text>().text = "Bought";
                    VangManager.GetInstance().TotalTien += 400;
                    ManagerData stdata = new ManagerData("girl2");
                    GameData.GetInstance().AddaManager(stdata);
                    GameManager.instance.ShowMessage("Purchase successful!");
                    GameManager.instance.popupPurchaseComplete.Init(ItemType.GIRL_PACK2);
                    if (GameManager.instance.popupTrial.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.popupTrial.OnBack();
                    }
                    this.gameObject.SetActive(false);
                }
                break;
            case ItemType.GIRL_PACK3:
                if (!GameManager.instance.isGirlPack3)
                {
                    Constant.SetBoolPref("girl_pack3", true);
                    GameManager.instance.isGirlPack3 = true;
                    textPrice.GetComponent<Text>().text = "Bought";
                    VangManager.GetInstance().TotalTien += 400;
                    ManagerData stdata = new ManagerData("girl3");
                    GameData.GetInstance().AddaManager(stdata);
                    GameManager.instance.ShowMessage("Purchase successful!");
                    GameManager.instance.popupPurchaseComplete.Init(ItemType.GIRL_PACK3);
                    if (GameManager.instance.popupTrial.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.popupTrial.OnBack();
                    }
                    this.gameObject.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Single grant point, reached from both store confirmation handlers, the coin pack
    /// confirmation popup and chest clicks. The dog, start, advance and girl packs check their
    /// ownership flag first, so a second confirmation after the first grant does nothing.
    /// </summary>
    public virtual void OnBuy()
    {
        switch (itemType)
        {
            case ItemType.CASH_PACK1:
            case ItemType.CASH_PACK2:
            case ItemType.CASH_PACK3:
            case ItemType.CASH_PACK4:
            case ItemType.CASH_PACK5:
            case ItemType.CASH_PACK6:
                // Cash packs add purchaseValue to the cash total, show the amount and record the
                // store purchase with AddIAPItem.
                VangManager.GetInstance().TotalTien += purchaseValue;
                GameManager.instance.ShowMessage("Cash +" + purchaseValue);
                IAPManager.Instance.AddIAPItem();
                break;
            case ItemType.COIN_PACK1:
                // Checked again because the balance can change between OnClick's check and the
                // player accepting the popup; the cash is deducted before the coins are added.
                if (VangManager.GetInstance().TotalTien >= 50)
                {
                    VangManager.GetInstance().TotalTien -= 50;
                    // Grants the value computed in OnEnable, such as 18000 at an income of 2 for
                    // this pack.
                    VangManager.GetInstance().AddVang(value);
                    // Purely visual: 5 pooled coin effects start at this tile and fly to the coin
                    // icon. Packs 2 and 3 spawn 10 and 15.
                    for (int i = 0; i < 5; i++)
                    {
                        Component coinEffect = MyPool.SpawnObj("UI", "CoinEffectCollect", GameManager.instance.textView);
                        coinEffect.transform.position = transform.position;
                        coinEffect.GetComponent<CoinEffectCollect>().Init(GameManager.instance.coinIcon.transform.position, 0);
                    }
                    // Records the spend in Firebase Analytics as cash_use, with the cash amount,
                    // the enum name and "coin" as the action type.
                    Firebase.Analytics.Parameter[] cash_use = {
                        new Firebase.Analytics.Parameter("cash_number", 50),
                        new Firebase.Analytics.Parameter("type_items", itemType.ToString()),
                        new Firebase.Analytics.Parameter("action_type", "coin"),
                    };
                    Constant.LogFirebaseEvent("cash_use", cash_use);
                }
                break;
            case ItemType.COIN_PACK2:
                if (VangManager.GetInstance().TotalTien >= 250)
                {
                    // Same flow for 250 cash.
                    VangManager.GetInstance().TotalTien -= 250;
                    VangManager.GetInstance().AddVang(value);
                    for (int i = 0; i < 10; i++)
                    {
                        Component coinEffect = MyPool.SpawnObj("UI", "CoinEffectCollect", GameManager.instance.textView);
                        coinEffect.transform.position = transform.position;
                        coinEffect.GetComponent<CoinEffectCollect>().Init(GameManager.instance.coinIcon.transform.position, 0);
                    }
                    Firebase.Analytics.Parameter[] cash_use = {
                        new Firebase.Analytics.Parameter("cash_number", 250),
                        new Firebase.Analytics.Parameter("type_items", itemType.ToString()),
                        new Firebase.Analytics.Parameter("action_type", "coin"),
                    };
                    Constant.LogFirebaseEvent("cash_use", cash_use);
                }
                break;
            case ItemType.COIN_PACK3:
                if (VangManager.GetInstance().TotalTien >= 500)
                {
                    // Same flow for 500 cash.
                    VangManager.GetInstance().TotalTien -= 500;
                    VangManager.GetInstance().AddVang(value);
                    for (int i = 0; i < 15; i++)
                    {
                        Component coinEffect = MyPool.SpawnObj("UI", "CoinEffectCollect", GameManager.instance.textView);
                        coinEffect.transform.position = transform.position;
                        coinEffect.GetComponent<CoinEffectCollect>().Init(GameManager.instance.coinIcon.transform.position, 0);
                    }
                    Firebase.Analytics.Parameter[] cash_use = {
                        new Firebase.Analytics.Parameter("cash_number", 500),
                        new Firebase.Analytics.Parameter("type_items", itemType.ToString()),
                        new Firebase.Analytics.Parameter("action_type", "coin"),
                    };
                    Constant.LogFirebaseEvent("cash_use", cash_use);
                }
                break;
            case ItemType.CHEST_PACK1:
            case ItemType.CHEST_PACK2:
            case ItemType.CHEST_PACK3:
                // Chest handling is left to chestInfo, which receives the chest type and its
                // price; no cash moves here.
                GameManager.instance.chestInfo.Init(itemType, purchaseValue);
                break;
            case ItemType.DOG_PACK:
                if (!GameManager.instance.isDogPack)
                {
                    // The dog pack grants no cash. It sets its flag, shows the completion popup,
                    // closes the trial popup and hides the tile before recording the purchase.
                    Constant.SetBoolPref("dog_pack", true);
                    GameManager.instance.isDogPack = true;
                    textPrice.GetComponent<Text>().text = "Active";
                    GameManager.instance.popupPurchaseComplete.Init(ItemType.DOG_PACK);
                    if (GameManager.instance.popupTrial.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.popupTrial.OnBack();
                    }
                    this.gameObject.SetActive(false);
                    IAPManager.Instance.AddIAPItem();
                }
                break;
            case ItemType.START_PACK:
                if (!GameManager.instance.isStartPack)
                {
                    // Same rewards as the ad-unlock path: 150 cash and a manager. The extra
                    // AddIAPItem below is the only difference from OnBuyAds.
                    Constant.SetBoolPref("start_pack", true);
                    GameManager.instance.isStartPack = true;
                    textPrice.GetComponent<Text>().text = "Bought";
                    VangManager.GetInstance().TotalTien += 150;
                    ManagerData stdata = new ManagerData("Captain Z");
                    GameData.GetInstance().AddaManager(stdata);
                    GameManager.instance.ShowMessage("Purchase successful!");
                    GameManager.instance.popupPurchaseComplete.Init(ItemType.START_PACK);
                    if (GameManager.instance.popupTrial.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.popupTrial.OnBack();
                    }
                    this.gameObject.SetActive(false);
                    IAPManager.Instance.AddIAPItem();
                }
                break;
            case ItemType.ADVANCE_PACK:
                if (!GameManager.instance.isAdvancePack)
                {
                    Constant.SetBoolPref("advance_pack", true);
                    GameManager.instance.isAdvancePack = true;
                    textPrice.GetComponent<Text>().text = "Bought";
                    VangManager.GetInstance().TotalTien += 400;
                    ManagerData stdata = new ManagerData("Black Thunder");
                    GameData.GetInstance().AddaManager(stdata);
                    GameManager.instance.ShowMessage("Purchase successful!");
                    GameManager.instance.popupPurchaseComplete.Init(ItemType.ADVANCE_PACK);
                    if (GameManager.instance.popupTrial.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.popupTrial.OnBack();
                    }
                    this.gameObject.SetActive(false);
                    IAPManager.Instance.AddIAPItem();
                }
                break;
            case ItemType.AUTO_PACK:
                // The auto pack sets its flag without checking isAutoPack first, so every match in
                // the purchase handlers re-applies it, and it shows no completion popup.
                Constant.SetBoolPref("auto_pack", true);
                GameManager.instance.isAutoPack = true;
                textPrice.GetComponent<Text>().text = "Bought";
                GameManager.instance.ShowMessage("Purchase successful!");
                if (GameManager.instance.popupTrial.gameObject.activeInHierarchy)
                {
                    GameManager.instance.popupTrial.OnBack();
                }
                this.gameObject.SetActive(false);
                // OnBoostGunChange is a static delegate that may have no listeners, so it is
                // invoked only when set, which lets gun systems react to the boost.
                if (GameManager.OnBoostGunChange != null)
                {
                    GameManager.OnBoostGunChange();
                }
                IAPManager.Instance.AddIAPItem();
                break;
            case ItemType.GIRL_PACK1:
                if (!GameManager.instance.isGirlPack1)
                {
                    // Girl pack 1 grants exactly like the advance pack, with its own pref key,
                    // flag, manager name and popup type.
                    Constant.SetBoolPref("girl_pack1", true);
                    GameManager.instance.isGirlPack1 = true;
                    textPrice.GetComponent<Text>().text = "Bought";
                    VangManager.GetInstance().TotalTien += 400;
                    ManagerData stdata = new ManagerData("girl1");
                    GameData.GetInstance().AddaManager(stdata);
                    GameManager.instance.ShowMessage("Purchase successful!");
                    GameManager.instance.popupPurchaseComplete.Init(ItemType.GIRL_PACK1);
                    if (GameManager.instance.popupTrial.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.popupTrial.OnBack();
                    }
                    this.gameObject.SetActive(false);
                    IAPManager.Instance.AddIAPItem();
                }
                break;
            case ItemType.GIRL_PACK2:
                if (!GameManager.instance.isGirlPack2)
                {
                    // Girl pack 2 follows the same grant steps under girl_pack2.
                    Constant.SetBoolPref("girl_pack2", true);
                    GameManager.instance.isGirlPack2 = true;
                    textPrice.GetComponent<Text>().text = "Bought";
                    VangManager.GetInstance().TotalTien += 400;
                    ManagerData stdata = new ManagerData("girl2");
                    GameData.GetInstance().AddaManager(stdata);
                    GameManager.instance.ShowMessage("Purchase successful!");
                    GameManager.instance.popupPurchaseComplete.Init(ItemType.GIRL_PACK2);
                    if (GameManager.instance.popupTrial.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.popupTrial.OnBack();
                    }
                    this.gameObject.SetActive(false);
                    IAPManager.Instance.AddIAPItem();
                }
                break;
            case ItemType.GIRL_PACK3:
                if (!GameManager.instance.isGirlPack3)
                {
                    // Girl pack 3 follows the same grant steps under girl_pack3.
                    Constant.SetBoolPref("girl_pack3", true);
                    GameManager.instance.isGirlPack3 = true;
                    textPrice.GetComponent<Text>().text = "Bought";
                    VangManager.GetInstance().TotalTien += 400;
                    ManagerData stdata = new ManagerData("girl3");
                    GameData.GetInstance().AddaManager(stdata);
                    GameManager.instance.ShowMessage("Purchase successful!");
                    GameManager.instance.popupPurchaseComplete.Init(ItemType.GIRL_PACK3);
                    if (GameManager.instance.popupTrial.gameObject.activeInHierarchy)
                    {
                        GameManager.instance.popupTrial.OnBack();
                    }
                    this.gameObject.SetActive(false);
                    IAPManager.Instance.AddIAPItem();
                }
                break;
        }
    }

    /// <summary>
    /// Callback registered with AdPayCallback in OnClick. It applies the same product ID matching
    /// as the event handler, but to a plain string ID instead of a Product.
    /// </summary>
    protected void IAPManager__OnPurchaseSuccessed1(string productID)
    {
        if (itemType == ItemType.START_PACK)
        {
            if (string.Equals(productID, "start_pack", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (itemType == ItemType.ADVANCE_PACK)
        {
            if (string.Equals(productID, "advance_pack", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (itemType == ItemType.GIRL_PACK1)
        {
            if (string.Equals(productID, "girl1", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (itemType == ItemType.GIRL_PACK2)
        {
            if (string.Equals(productID, "girl2", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (itemType == ItemType.GIRL_PACK3)
        {
            if (string.Equals(productID, "girl3", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (itemType == ItemType.DOG_PACK)
        {
            if (string.Equals(productID, "dog_pack", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (itemType == ItemType.AUTO_PACK)
        {
            // As in the event handler, three auto pack IDs are accepted.
            if (string.Equals(productID, "auto_pack", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
            else if (string.Equals(productID, "auto_pack1", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
            else if (string.Equals(productID, "auto_pack2", System.StringComparison.OrdinalIgnoreCase))
            {
                OnBuy();
            }
        }
        else if (string.Equals(productID, IAPManager.Instance.ProductIDsComsubable[(int)itemType], System.StringComparison.OrdinalIgnoreCase))
        {
            OnBuy();
        }
    }
}
