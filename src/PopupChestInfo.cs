/*
 * Shows a chest purchase popup for one of three chest kinds and hands a bought chest to the
 * open-chest popup. Init fills the labels, sprites and Spine chest animation, and sums every
 * mine's offline per-second rate into the reward value vangValue. It then logs an analytics event
 * and registers the popup with GameManager. OnBuy spends TotalTien for the first two kinds, or
 * starts a store purchase for CHEST_PACK3, whose success arrives through either IAP callback. Init
 * must run before OnBuy, because chestType, price and vangValue are set only there.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Firebase.Analytics;

public class PopupChestInfo : MonoBehaviour {

    public Text textChestName, textGuardianCount, textAtleastCount, textPrice, textTotal, textGuardian, textVang, textIap;
    public Image cardTypeImage, imgCardTotal;
    public SkeletonDataAsset[] dataAsset;
    public SkeletonGraphic chestModel;
    public Sprite[] cardImg;

    Sprite sprBuy, sprBuy1;
    public Image buttonBuy, buttonBuy1;
    
    public GameObject btBuyIap;
    ShopItem.ItemType chestType;
    int price;
    double vangValue;

    public void Init(ShopItem.ItemType pchestType, int pPrice) {

        SoundManager.PlaySound("popup");

        chestType = pchestType;
        gameObject.SetActive(true);

        // The asset index is the chest type's distance from CHEST_PACK1, so dataAsset must hold
        // one entry per chest kind in enum order. Initialize(true) rebuilds the graphic with the
        // new asset.
        chestModel.SetSkeletonDataAsset(dataAsset[chestType - ShopItem.ItemType.CHEST_PACK1]);
        chestModel.Initialize(true);

        // An empty listMine leaves this at 0, which makes the shown reward 0.
        double vangPerSec = 0;
        for (int i = 0; i < GameManager.instance.listMine.Length; i++)
        {
            vangPerSec += GameManager.instance.listMine[i].GetVangPerSecondOffline();
        }
        price = pPrice;
        textPrice.text = price.ToString("N0");
        // A type outside these three cases keeps the labels, button states and vangValue from the
        // previous call.
        switch (chestType)
        {
            case ShopItem.ItemType.CHEST_PACK1:
                
                textChestName.text = "Sliver Chest";
                textChestName.color = Color.white;
                textGuardianCount.text = "x4";
                textAtleastCount.text = "x1";
                cardTypeImage.sprite = cardImg[0];
                imgCardTotal.sprite = cardImg[3];
                // The reward is the summed rate times 4 times a per-chest factor: a summed rate of
                // 2.5 gives 2.5 * 4 * 300 = 3000 here.
                vangValue = vangPerSec * 4 * 300;
                textTotal.text = "Random";
                textGuardian.text = "Rare";
                buttonBuy.gameObject.SetActive(true);
                btBuyIap.SetActive(false);
                break;
            case ShopItem.ItemType.CHEST_PACK2:
                textChestName.text = "Golden Chest";
                textChestName.color = new Color32 (255,233,83,255);
                textGuardianCount.text = "x9";
                textAtleastCount.text = "x1";
                cardTypeImage.sprite = cardImg[1];
                imgCardTotal.sprite = cardImg[3];
                vangValue = vangPerSec * 4 * 900;
                textTotal.text = "Random";
                textGuardian.text = "Epic";
                buttonBuy.gameObject.SetActive(true);
                btBuyIap.SetActive(false);
                break;
            case ShopItem.ItemType.CHEST_PACK3:
                textChestName.text = "Epic Chest";
                textChestName.color = new Color32(255, 132, 255, 255);
                textGuardianCount.text = "x5";
                textAtleastCount.text = "x5";
                cardTypeImage.sprite = cardImg[1];
                imgCardTotal.sprite = cardImg[2];
                vangValue = vangPerSec * 4 * 3000;
                textTotal.text = "Rare or Epic";
                textGuardian.text = "Epic";
                buttonBuy.gameObject.SetActive(false);
                btBuyIap.SetActive(true);
                textIap.text = IAPManager.Instance.GetProductLocalizePrice("chest_pack3");
                break;
        }
        textVang.text = Constant.ToDoubleString(vangValue);

        Parameter[] logEventParam = {
                        new Parameter("screen", "shop"),
                        new Parameter("ui", "box"),
                        new Parameter("first_seasion", Splash.session < 2 ? 1:0)
                    };
        Constant.LogFirebaseEvent("seasion_action", logEventParam);

        // The original button sprites are captured only on the first Init, so later calls can
        // restore them after the buttons were grayed.
        if (sprBuy == null)
        {
            sprBuy = buttonBuy.sprite;
            sprBuy1 = buttonBuy1.sprite;
        }

        // CHEST_PACK3 is paid through the store, so its button is never grayed by balance. For the
        // others, a TotalTien of 500 against a price of 800 shows the gray sprites.
        if (VangManager.GetInstance().TotalTien < price && chestType != ShopItem.ItemType.CHEST_PACK3)
        {
            buttonBuy.sprite = GameManager.instance.buttonGray[0];
            buttonBuy1.sprite = GameManager.instance.buttonGray[1];
        }
        else
        {
            buttonBuy.sprite = sprBuy;
            buttonBuy1.sprite = sprBuy1;
        }
        GameManager.instance.SetPopup (this.gameObject);
    }

    void OnEnable() {
        IAPManager._OnPurchaseSuccessed += IAPManager__OnPurchaseSuccessed;
    }

    /// <summary>
    /// Uses the chestType and vangValue stored by Init, then closes this popup.
    /// </summary>
    void OnPurchaseSuccess() {
        GameManager.instance.popupChestOpen.Init(chestType, vangValue);
        OnBack();
    }

    /// <summary>
    /// Both checks are needed, so this popup reacts only to a chest_pack3 purchase while it is
    /// showing that chest.
    /// </summary>
    void IAPManager__OnPurchaseSuccessed(Product productID)
    {
        if(chestType == ShopItem.ItemType.CHEST_PACK3 && productID.definition.id.Equals("chest_pack3")) {
            OnPurchaseSuccess();
            //Buy success
            IAPManager.Instance.AddIAPItem();
        }
    }

    void OnDisable() {
        IAPManager._OnPurchaseSuccessed -= IAPManager__OnPurchaseSuccessed;
    }

    void OnDestroy() {
        IAPManager._OnPurchaseSuccessed -= IAPManager__OnPurchaseSuccessed;
    }

    /// <summary>
    /// For CHEST_PACK3 the purchase goes through the store, and a callback is also registered with
    /// AdPayCallback. Both handlers run OnPurchaseSuccess and AddIAPItem.
    /// </summary>
    public void OnBuy() {
        if (chestType == ShopItem.ItemType.CHEST_PACK3)
        {
            IAPManager.Instance.BuyProduct("chest_pack3");

            AdPayCallback.Instance.SetCallback(IAPManager__OnPurchaseSuccessed1);
        }
        else if (VangManager.GetInstance().TotalTien >= price)
        {
            // The price is deducted before the open-chest popup starts. The cash_use event is
            // logged after this popup has closed.
            VangManager.GetInstance().TotalTien -= price;
            GameManager.instance.popupChestOpen.Init(chestType, vangValue);
            OnBack();
            Parameter[] logEventParam = {
                        new Parameter("cash_number", price),
                        new Parameter("type_items", chestType.ToString()),
                        new Parameter("action_type", "box")
                    };
            Constant.LogFirebaseEvent("cash_use", logEventParam);
        }
        else
        {
            GameManager.instance.ShowMessage("Not enough cash!");
        }
    }

    /// <summary>
    /// Deactivating the object also runs OnDisable, which drops the purchase subscription.
    /// </summary>
    public void OnBack()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(this.gameObject);
    }

    /// <summary>
    /// This takes a plain product id string instead of a Product, for the callback set through
    /// AdPayCallback.
    /// </summary>
    void IAPManager__OnPurchaseSuccessed1(string productID)
    {
        if (chestType == ShopItem.ItemType.CHEST_PACK3 && productID.Equals("chest_pack3"))
        {
            OnPurchaseSuccess();
            //Buy success
            IAPManager.Instance.AddIAPItem();
        }
    }
}
