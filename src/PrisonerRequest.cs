/*
 * Runs a timed gift bubble above a miner. Init prices the reward from the room's income, decides
 * on auto-collect and an optional dog, and parks the bubble off screen. Update then pins the
 * bubble over the miner's head each frame and counts down 45 seconds. Collecting, by OnCollect or
 * by the auto-collect Invoke, splits coins and happiness into three flying effects and then calls
 * Deactive. Deactive cancels the pending Invoke, removes the request from GameManager.listRequest,
 * ends the miner's request and returns the object to the UI pool. Because instances are pooled,
 * Init resets the per-request fields each time.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class PrisonerRequest : MonoBehaviour
{
    public Image icon;
    public Image process;
    public Sprite[] listIcon;

    public Miner miner;
    RoomController roomController;
    float happyGain;
    double coinValue;
    float tmpTime;
    public int height = 0;
    bool autoCollect;

    DogController aDog;
    private void Start()
    {
        // Scales the screen height to a 512-unit width, with a floor of 900. For example, a
        // 1080x1920 screen gives 1920*512/1080 = 910 by integer division, while 1920x1080 gives
        // 288 and is raised to 900. CalculatePosition uses this value as its vertical clamp range.
        height = Screen.height*512 / Screen.width;
        if (height < 900)
        {
            height = 900;
        }
    }
    public void Init(Miner aMiner,RoomController pRoomController, int requestIndex, bool isBonusRequest = false)
    {
        miner = aMiner;
        roomController = pRoomController;

        // The coin reward scales with the room's per-second income multiplied by the VALUE_ONLINE
        // skill value.
        float chickenUpgradeValue = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.VALUE_ONLINE);
        double baseRoomCoinIncome = roomController.GetVangPerSecond()
                                     * chickenUpgradeValue;
        // Bonus requests take the reward for requestIndex - 1 and half of that index's happiness
        // gain.
        if (!isBonusRequest)
        {
            coinValue = DALVEREX_FormulaSystem.GiftCoinReward(requestIndex
                , baseRoomCoinIncome);
            happyGain = DALVEREX_BaseGameDataMethodExtension.GiftPercentageBonus(requestIndex);
        }
        else
        {
            if (DALVEREX_BaseGameDataMethodExtension.GiftPercentageAppear(requestIndex) < 0)
            {
                coinValue = DALVEREX_FormulaSystem.GiftCoinReward(requestIndex - 1
                    , baseRoomCoinIncome);
                happyGain = DALVEREX_BaseGameDataMethodExtension.GiftPercentageBonus(requestIndex - 1) / 2;
            }
            else
            {
                coinValue = DALVEREX_FormulaSystem.GiftCoinReward(requestIndex - 1
                    , baseRoomCoinIncome);
                happyGain = DALVEREX_BaseGameDataMethodExtension.GiftPercentageBonus(requestIndex - 1) / 2;
            }
            
        }

        autoCollect = false;
        // Auto-collect turns on when either ability slot of the room's manager is
        // AUTO_COLLECT_GITF; with no manager it stays off.
        if (aMiner.Controller.GetManagerData != null)
        {
            if (aMiner.Controller.GetManagerData.abilityType == ManagerData.TYPE_ABILITY.AUTO_COLLECT_GITF)
            {
                autoCollect = true;
            }

            if (aMiner.Controller.GetManagerData.abilityType1 == ManagerData.TYPE_ABILITY.AUTO_COLLECT_GITF)
            {
                autoCollect = true;
            }
        }

        if (autoCollect)
        {
            // An auto-collected gift is taken one second after it appears; Deactive cancels this
            // if the request ends first.
            Invoke("SpawnGif", 1);
        }
        // Lifetime in seconds, counted down in Update.
        tmpTime = 45;
        icon.sprite = listIcon[Random.Range(0, listIcon.Length)];
        icon.SetNativeSize();
        // Parked far away until the first Update places it over the miner.
        transform.localPosition = Vector3.one * 2000;

        // Cleared so that a pooled instance does not keep the previous request's dog.
        aDog = null;
        if (GameManager.instance.isDogPack
            || BoostManager._instance._isBoosts[(int)BoostManager.BoostType.DOG])
        {
            Transform dog = MyPool.SpawnObj("GamePool", "Dog", aMiner.transform.parent);

            aDog = dog.GetComponent<DogController>();

            aDog.Init(this);
        }
    }

    /// <summary>
    /// Projects the miner's top point to screen space and back into the world at a fixed depth,
    /// then clamps local y. With height 900 the allowed range is -340 to 320, and at the upper
    /// limit the progress bar is flipped vertically.
    /// </summary>
    void CalculatePosition()
    {
        Vector3 minerPos = miner.top.transform.position;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(minerPos);
        screenPos.z = 8.7f;
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
        worldPos.z = -1.3f;
        transform.position = worldPos;

        // The scale is reset every frame, so the flip holds only while the bubble is clamped at
        // the top.
        process.transform.localScale = Vector3.one;
        if (transform.localPosition.y < -height / 2 + 110)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, -height / 2 + 110,
                transform.localPosition.z);
        }

        if (transform.localPosition.y > height / 2 - 130)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, height / 2 - 130, transform.localPosition.z);
            process.transform.localScale = new Vector3(1, -1, 1);
        }

    }
    void Update()
    {
        CalculatePosition();
        // Once the 45 seconds run out, the request ends without giving any reward.
        if (tmpTime < 0)
        {
            Deactive();
        }
        else
        {
            tmpTime -= Time.deltaTime;
        }
    }

    public void Deactive()
    {
        // Stops a pending auto-collect so that SpawnGif cannot run after the object is despawned.
        CancelInvoke("SpawnGif");
        GameManager.instance.listRequest.Remove(this);
        transform.position = new Vector3(2000, 2000, 0);
        miner.EndRequest();
        MyPool.DespawnObj("UI", transform);

        if (aDog != null)
        {
            aDog.OnCancel();
        }
    }


    public void OnCollect()
    {
        SoundManager.PlaySound("upgrade");
        SpawnGif();
    }
    public void SpawnGif()
    {
        // Coins and happiness are split into three equal parts, one per effect; with a coinValue
        // of 90, each coin effect carries 30.
        for (int i = 0; i < 3; i++)
        {
            Transform effect = MyPool.SpawnObj("UI", "CoinEffectCollect", GameManager.instance.textView);
            effect.position = transform.position;
            CoinEffectCollect coinEffectCollect = effect.GetComponent<CoinEffectCollect>();
            coinEffectCollect.Init(GameManager.instance.coinIcon.transform.position,
                coinValue / 3);

            // When the room's UI exists, the happiness flies to its meter; otherwise it is added
            // to the room directly.
            if (roomController.roomUI != null)
            {
                effect = MyPool.SpawnObj("UI", "HappyEffect", roomController.roomUI.roomView.transform);
                effect.position = transform.position;
                HappyEffect happyEffect = effect.GetComponent<HappyEffect>();
                happyEffect.Init(roomController.roomUI.happy.transform.localPosition, happyGain / 3, roomController);
            }
            else
            {
                roomController.AddHappy(happyGain / 3);
            }
        }
        Mission.FeedPrisoner(GameManager.CurrentMineIndex);
        // Deactive runs after the effects spawn, so a tap and an auto-collect end the request the
        // same way.
        Deactive();
        Constant.LogFirebaseEvent("collect_gift", new Parameter[] {
            new Parameter("room", roomController.index),
            new Parameter("has_guardian", roomController.GetManager ==null? 0 : 1)
        });
    }
}
