/*
 * Runs one room of a mine as a state machine. Every state change is saved to prefs under
 * "RoomState" plus the room index, so Init can restore it and static helpers can read neighbouring
 * rooms. Update dispatches on the state: NORMAL and BOOST pay coins on a timer and fill happiness,
 * STOP drains anger until the room returns to NORMAL, FIGHT aims a gun and auto-taps the monster
 * event, and UNLOCKING completes the unlock. The model, floor and RoomUI are pooled objects that
 * OnShow builds and OnHide returns as the room scrolls in and out of view, which is why most UI
 * work checks roomUI for null. Init must run first: it creates listMiner, loads prefs, builds
 * RoomData with OnChangeStats as its change callback, and attaches the manager and miners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Firebase.Analytics;
using UnityEngine.Rendering;
using Firebase.Messaging;

public class RoomController : MonoBehaviour
{
    /// <summary>
    /// The numeric order matters. Values are saved as ints, IsLock treats every member up to CLOSE
    /// as locked, and OnShow builds a floor only above CLOSE, so reordering or inserting members
    /// changes saved rooms and those checks. A room with no saved value reads as 0, which is LOCK.
    /// </summary>
    public enum ROOM_STATE
    {
        LOCK,
        UNLOCKING,  
        CLOSE,
        NORMAL,
        ERROR,
        STOP,
        SLEEP,
        FIGHT,
        FAIL,
        BOOST,
        MAX,
    }

    /// <summary>
    /// Remaining anger on a 0–100 scale while in STOP. Each tap takes 20 and a manager drains it
    /// per second, and reaching 0 returns the room to NORMAL. Init replaces this default with the
    /// saved value.
    /// </summary>
    private float totalAngry = 100;
    /// <summary>
    /// Happiness from 0 to 100, filled during NORMAL. At 100 happy mode (BOOST) can start, which
    /// drops it to 90, and the end of BOOST sets it to 25.
    /// </summary>
    private float totalHappy = 25;

    //boots
    private float timeBoost = 10;
    public RoomUI roomUI;
    public Transform roomModel;
    public Transform bgRoomModel;
    /// <summary>
    /// View component of bgRoomModel. It is null whenever the room is hidden, so every use is
    /// guarded.
    /// </summary>
    private RoomView _roomViewModel;
    /// <summary>
    /// Room position in the mine and part of the key of every per-room pref.
    /// </summary>
    public int index;
    public Barrier barrier;
    private Transform floorObj;
    /// <summary>
    /// Start time of a timed unlock. Init loads it from the "UnlockTime" pref, and each rewarded ad
    /// shifts it back 30 minutes.
    /// </summary>
    private DateTime _datetimeUnlock = DateTime.Now;
    /// <summary>
    /// Coins spawned in BOOST and not yet collected; a tap in NORMAL or BOOST collects them all.
    /// The list is created in Start, not in Init.
    /// </summary>
    List<CoinEffect> listDropCoin;
    /// <summary>
    /// Holds one Miner per upgrade level plus one once the room is open. Init creates the list
    /// before its first State assignment, because the NORMAL and STOP branches of OnChangeState
    /// iterate it.
    /// </summary>
    List<Miner> listMiner;
    public List<Miner> ListMiner
    {
        get { return listMiner; }
    }
    bool isShow;
    ROOM_STATE state;
    /// <summary>
    /// Previous state, set by the State setter. OnChangeState compares it with FIGHT to stop the
    /// gun after a fight ends.
    /// </summary>
    ROOM_STATE lastState;
    RoomData roomData;

    /// <summary>
    /// Cost of the next upgrade at the current upgrade type, already multiplied by the discount
    /// skill. OnUpgradeTypeChange sets it.
    /// </summary>
    double upgradePrice;

    Manager managerModel;
    public Manager GetManager { get { return managerModel; } }
    /// <summary>
    /// Manager data bound to this room by matching roomIndex, or null when the room has no manager.
    /// Its two ability slots add to income, tap damage, happy-mode coin value and fight stats.
    /// </summary>
    ManagerData aManager;
    public ManagerData GetManagerData { get { return aManager; } }
    /// <summary>
    /// Seconds into the current coin cycle. Right after Init in UNLOCKING it holds the seconds
    /// elapsed since the unlock started.
    /// </summary>
    float tmpTime;
    /// <summary>
    /// Shared timer: NORMAL counts it toward the next happiness tick, and STOP counts whole seconds
    /// of anger drain.
    /// </summary>
    float tmpAngry;
    /// <summary>
    /// Happiness fill rate from the formula system. A tick fires when tmpAngry * angryVelocity
    /// reaches 10, so a rate of 2 ticks every 5 seconds and a rate of 0 never ticks.
    /// </summary>
    float angryVelocity;
    /// <summary>
    /// Price in TotalTien of finishing the unlock early. It is the unlock seconds divided by 60 in
    /// integer math, with a minimum of 1, so 300 s costs 5 and anything under 120 s costs 1.
    /// </summary>
    int rushValue;
    public int GetRoomLevel() { return roomData.UpgradeLevel; }
    /// <summary>
    /// Set by Init. OnEnable refreshes labels only after this, because enables that come earlier
    /// happen before roomData exists.
    /// </summary>
    bool isInit;
    /// <summary>
    /// Every assignment, even of the current value, records lastState and then saves and applies
    /// the new state through OnChangeState.
    /// </summary>
    public ROOM_STATE State
    {
        get
        {
            return state;
        }
        set
        {
            lastState = state;
            state = value;
            OnChangeState();
        }
    }

    /// <summary>
    /// Plays the fail animation, hides the health bar, clears the warning and saves FAIL. Init
    /// turns a saved FAIL into STOP.
    /// </summary>
    public void RoomFail()
    {
        if (roomUI != null)
        {
            roomUI.roomAnim.Play("room_fail");
            roomUI.healthBar.gameObject.SetActive(false);
        }
        StopWarning();
        State = ROOM_STATE.FAIL;

    }

    /// <summary>
    /// Only restores visuals and sends the manager back to moving; State is left unchanged.
    /// </summary>
    public void RoomNormal() { 
        if (roomUI != null)
        {
            roomUI.roomAnim.Play("room_normal");
            roomUI.healthBar.gameObject.SetActive(false);
        }
        if (managerModel != null) {
            managerModel.BackToMove();
        }
    }

    public bool IsShow
    {
        set
        {
            isShow = value;
        }
        get
        {
            return isShow;
        }
    }

    public float TotalAngry
    {
        get
        {
            return totalAngry;
        }
    }

    public float TotalHappy
    {
        get
        {
            return totalHappy;
        }
    }

    public double GetVangPerSecond()
    {
        // Zero while locked; otherwise the RoomData rate, without manager or boost factors.
        if (IsLock()) return 0;
        return roomData.vangPerSecond;
    }
    //current count value when off ine 
    public double GetVangPerSecondOffline()
    {
        // Offline income is a quarter of the online rate: 8 per second online gives 2.
        if (IsLock()) return 0;
        return roomData.vangPerSecond / 4d;
    }

    public bool IsLock()
    {
        // True for LOCK, UNLOCKING and CLOSE, the three members below NORMAL.
        return state <= ROOM_STATE.CLOSE;
    }

    /// <summary>
    /// Tap behaviour depends on the state. In STOP each tap removes 20 anger; the STOP update then
    /// sees 0 or less and returns the room to NORMAL, so five taps from 100 clear it. SLEEP wakes
    /// the room, FIGHT deals tap damage to the monster event, and NORMAL and BOOST collect dropped
    /// coins.
    /// </summary>
    public void RoomClick()
    {
        if (state == ROOM_STATE.STOP)
        {
            totalAngry -= 20;
            float percent = totalAngry / 100f;
            if (roomUI != null)
                roomUI.processAngry.fillAmount = percent;
            // Saved on every tap, so a restart keeps the lowered anger.
            Constant.SetFloatPref("angry" + index, totalAngry);
            //tap effect
            GameManager.instance.OnShowText("10", Input.mousePosition, Color.white);
            roomUI.stopImg.GetComponent<Animator>().Play("webclick", 0, 0);
            GameManager.instance.AddTapEffect();
            //Sound
            SoundManager.PlaySound("web");
        }
        else if (state == ROOM_STATE.SLEEP)
        {
            State = ROOM_STATE.NORMAL;
            for (int i = 0; i < listMiner.Count; i++)
            {
                listMiner[i].Work();
            }
            SoundManager.PlaySound("click");
        }
        else if (state == ROOM_STATE.FIGHT)
        {
            if (GameManager.instance.MonsterEvent != null)
            {
                // Base tap damage is 1, and each DAMGETAP_BOOST slot adds its rate: 0.5 in one
                // slot gives 1.5, and 0.5 in both gives 2.
                float damage = 1;
                if (aManager != null)
                {
                    if (aManager.abilityType == ManagerData.TYPE_ABILITY.DAMGETAP_BOOST)
                    {
                        damage += aManager.abilityRate;
                    }
                    if (aManager.abilityType1 == ManagerData.TYPE_ABILITY.DAMGETAP_BOOST)
                    {
                        damage += aManager.abilityRate1;
                    }
                }
                GameManager.instance.MonsterEvent.OnRoomTap(damage);
            }
            SoundManager.PlaySound("click");
            
        }
        else if (state == ROOM_STATE.NORMAL || state == ROOM_STATE.BOOST)
        {

            // The i++ and i-- cancel, so i stays 0. Each pass collects and removes the first coin
            // until the list is empty.
            for (int i = 0; i < listDropCoin.Count; i++, i--)
            {
                listDropCoin[i].OnCollect();
                listDropCoin.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Direction from _from to _to in degrees, from Atan2, in the range -180 to 180. Pointing right
    /// gives 0, straight up 90 and left 180.
    /// </summary>
    public static float GetAngle(Vector2 _from, Vector2 _to)
    {
        Vector3 diff = (_to - _from);
        diff.Normalize();

        float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        return rot_z;
    }

    /// <summary>
    /// Saves first, so prefs and the GetRoomState reads made by neighbours hold the new state. It
    /// then applies per-state visuals and miner moods, then the indicators shared by all states,
    /// then starts or stops the gun on entering or leaving FIGHT. FIGHT, BOOST, FAIL and ERROR have
    /// no case in the switch and get only the shared part.
    /// </summary>
    void OnChangeState()
    { 
        SaveRoomState();
        switch (state)
        {
            case ROOM_STATE.CLOSE:
                
                // Start rooms show the lock view. Other rooms show the empty view while the
                // previous room's saved state is LOCK, UNLOCKING or CLOSE, and the lock view once
                // that room is open. The index > 0 test keeps GetRoomState from reading index -1.
                if (index == Constant.START_ROOM[0] || index == Constant.START_ROOM[1] || index == Constant.START_ROOM[2] || index == Constant.START_ROOM[3] || index == Constant.START_ROOM[4])
                {
                    if (roomUI != null)
                    {
                        roomUI.lockView.SetActive(true);
                        roomUI.emptyView.SetActive(false);
                    }
                }
                else if (index > 0 && GetRoomState(index - 1) <= (int)ROOM_STATE.CLOSE)
                {
                    if (roomUI != null)
                    {
                        roomUI.lockView.SetActive(false);
                        roomUI.emptyView.SetActive(true);
                    }
                }
                else
                {
                    if (roomUI != null)
                    {
                        roomUI.lockView.SetActive(true);
                        roomUI.emptyView.SetActive(false);
                    }
                }

                if (roomUI != null)
                    roomUI.roomView.SetActive(false);
                if (roomUI != null)
                    roomUI.btUnlock.gameObject.SetActive(true);
            
                break;
            case ROOM_STATE.LOCK:
                
                // Same view choice as CLOSE. Here the unlock button shows only for start rooms or
                // when the previous room's IsUnLock flag is set, and room 1 hides it until
                // tutorial step 3.
                if (index == Constant.START_ROOM[0] || index == Constant.START_ROOM[1] || index == Constant.START_ROOM[2] || index == Constant.START_ROOM[3] || index == Constant.START_ROOM[4])
                {
                    if (roomUI != null)
                    {
                        roomUI.lockView.SetActive(true);
                        roomUI.emptyView.SetActive(false);
                    }
                }
                else if (index > 0 && GetRoomState(index - 1) <= (int)ROOM_STATE.CLOSE)
                {
                    if (roomUI != null)
                    {
                        roomUI.lockView.SetActive(false);
                        roomUI.emptyView.SetActive(true);
                    }
                }
                else
                {
                    if (roomUI != null)
                    {
                        roomUI.lockView.SetActive(true);
                        roomUI.emptyView.SetActive(false);
                    }
                }
                if (roomUI != null)
                    roomUI.roomView.SetActive(false);
                if (roomUI != null)
                    roomUI.btUnlock.gameObject.SetActive(index == Constant.START_ROOM[0] || index == Constant.START_ROOM[1] || index == Constant.START_ROOM[2] || index == Constant.START_ROOM[3] || index == Constant.START_ROOM[4] || IsUnlock(index - 1));
                if (GameManager.instance.tutorialView.tutIndex < 3 && index == 1)
                {
                    if (roomUI != null)
                        roomUI.btUnlock.gameObject.SetActive(false);
                }
                break;
            case ROOM_STATE.NORMAL:
                if (roomUI != null)
                {
                    roomUI.lockView.SetActive(false);
                    roomUI.emptyView.SetActive(false);
                }
                if (roomUI != null)
                {
                    roomUI.roomView.SetActive(true);
                }
                
                for (int i = 0; i < listMiner.Count; i++)
                {
                    listMiner[i].Work();
                }
                // Guarded because Init sets State from prefs before it creates roomData.
                if (roomData != null)
                    CheckCoinValue();
                StopWarning();
                break;
            case ROOM_STATE.SLEEP:
                if (roomUI != null)
                {
                    roomUI.lockView.SetActive(false);
                    roomUI.emptyView.SetActive(false);
                }
                if (roomUI != null)
                {
                    roomUI.roomView.SetActive(true);
                }
                break;
            case ROOM_STATE.STOP:
                // Entering STOP sets anger to 100 again. This also happens when Init restores a
                // saved STOP, so the loaded anger value is replaced then.
                totalAngry = 100;
                if (roomUI != null)
                {
                    roomUI.lockView.SetActive(false);
                    roomUI.emptyView.SetActive(false);
                }
                if (roomUI != null)
                {
                    roomUI.roomView.SetActive(true);
                }
                if (roomUI != null)
                    roomUI.textCoinValue.text = "Stop";
                if (roomUI != null)
                    roomUI.processAngry.fillAmount = 1;
                if (roomUI != null)
                    roomUI.imgAngry.transform.localPosition = Vector3.up * 114;
                for (int i = 0; i < listMiner.Count; i++)
                {
                    listMiner[i].Angry();
                }
                Warning();
                break;
        }
        if (roomUI != null)
            roomUI.happy.SetActive(state == ROOM_STATE.NORMAL);
        if (roomUI != null)
            roomUI.angry.SetActive(state == ROOM_STATE.STOP);
        if (roomUI != null)
            roomUI.stopImg.SetActive(state == ROOM_STATE.STOP);
        if (roomUI != null)
            roomUI.boostView.SetActive(state == ROOM_STATE.BOOST);
        if (state == ROOM_STATE.BOOST)
        {
            // The light effect runs only in BOOST. The isPlaying checks stop repeated assignments
            // from restarting it.
            if (_roomViewModel != null && !_roomViewModel.lightEffect.isPlaying)
            {
                _roomViewModel.lightEffect.Play();
            }
        }
        else if(_roomViewModel != null && _roomViewModel.lightEffect.isPlaying)
        {
            _roomViewModel.lightEffect.Stop();
        }
        if (state == ROOM_STATE.FIGHT)
        {
            StartAttack();
        }
        // Uses lastState, so every transition out of FIGHT stops the gun loop sound and animation.
        if(lastState == ROOM_STATE.FIGHT)
        {
            StopAttack();
        }
    }
    /// <summary>
    /// Remembered so CheckGuns can replay the right clip after OnHide and OnShow rebuild the view.
    /// </summary>
    private string currentGunAnimation = "empty";
    public void StartAttack()
    {
        currentGunAnimation = "attack";
        // The loop sound plays only while auto-tap is active; the animation and effect are set
        // whenever a view exists.
        if (IsGunActive())
        {
            SoundManager.PlaySound("gun_loop");
        }
        if(_roomViewModel != null)
        {
            _roomViewModel.gun.Play(currentGunAnimation, 0);
            _roomViewModel.gunEffect.gameObject.SetActive(true);
        }
    }

    public void StopAttack()
    {
        currentGunAnimation = "empty";
        SoundManager.StopSound("gun_loop");
        if (_roomViewModel != null)
        {
            _roomViewModel.gun.Play(currentGunAnimation, 0);
            _roomViewModel.gunEffect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Remembered so OnShow can restore the warning clip on a newly spawned view.
    /// </summary>
    private string currentWarningAnimation = "Idle";
    public void Warning()
    {
        currentWarningAnimation = "Warning";
        if (_roomViewModel != null)
        {
            _roomViewModel.warning.Play("Warning");
        }
    }

    public void StopWarning()
    {
        currentWarningAnimation = "Idle";
        if (_roomViewModel != null)
        {
            _roomViewModel.warning.Play("Idle");
        }
    }

    /// <summary>
    /// Labels the coin amount with the manager's INCOME_BOOST and the boost factors. Slots
    /// compound: valueOnline 1 with rate 0.5 in both slots gives 1.5, then 2.25. The boost factor
    /// is 40 with the COIN boost or 1 without, plus 1.75 for one active ad event or 2 for more, so
    /// the coin boost with two events gives 42. Cycles of one second or less show a per-second rate
    /// ending in "/s".
    /// </summary>
    void CheckCoinValue()
    {
        float value = GameManager.instance.valueOnline;
        if (aManager != null)
        {
            if (aManager.abilityType == ManagerData.TYPE_ABILITY.INCOME_BOOST)
            {
                value += value * aManager.abilityRate;
            }
            if (aManager.abilityType1 == ManagerData.TYPE_ABILITY.INCOME_BOOST)
            {
                value += value * aManager.abilityRate1;
            }
        }
        //Boost Vang
        float vangBoost = BoostManager._instance._isBoosts[(int)BoostManager.BoostType.COIN] ? 40 : 1;
        if (AdBoostController.instance.ActiveEventCount == 1)
        {
            vangBoost += 1.75f;
        }
        else if (AdBoostController.instance.ActiveEventCount > 1)
        {
            vangBoost += 2f;
        }
        if (roomData.GetCoinTime() <= 1)
        {
            if (roomUI != null)
                roomUI.textCoinValue.text = Constant.ToDoubleString(roomData.vangPerSecond * value * vangBoost);
            if (roomUI != null)
                roomUI.fillEffect.SetActive(true);
            if (roomUI != null)
                roomUI.textCoinValue.text += "/s";
        }
        else
        {
            if (roomUI != null)
                roomUI.textCoinValue.text = Constant.ToDoubleString(roomData.coinValue * value * vangBoost);
            if (roomUI != null)
                roomUI.fillEffect.SetActive(false);
        }
    }

    public int GetUpgradeTime()
    {
        return roomData.GetUpgradeTime();
    }
    /// <summary>
    /// Change callback handed to RoomData.Init; unlocks also call it directly. It refreshes labels,
    /// price and happiness rate, then tops up miners to one more than UpgradeLevel, all forced to
    /// work. For example, level 2 with 0 miners spawns 3, and with 3 miners spawns none.
    /// </summary>
    void OnChangeStats()
    {

        CheckCoinValue();
        if (state == ROOM_STATE.STOP)
        {
            if (roomUI != null)
                roomUI.textCoinValue.text = "Stop";
        }
        if (roomUI != null)
        roomUI.textUpgradeProcess.text = roomData.GetUpgradeTime().ToString();
        // The bar shows progress within the current hundred: 250 gives 0.5, and 300 gives 0.
        if (roomUI != null)
        roomUI.processUpgrade.fillAmount = roomData.GetUpgradeTime() % 100 / 100f;
        OnUpgradeTypeChange();
        UpdateAngryVelocity();
        // Width is 21 units per level plus 1, so level 3 gives 64.
        if (roomUI != null)
        roomUI.upgradePoints.GetComponent<RectTransform>().sizeDelta = new Vector2(1 + 21 * roomData.UpgradeLevel, 23);

        if (!IsLock() && roomData.UpgradeLevel >= listMiner.Count)
        {
            int number = roomData.UpgradeLevel - listMiner.Count;
            for (int i = 0; i <= number; i++)
            {
                SpawnMiner(true);
            }
        }
    }
    /// <summary>
    /// Buys roomData.maxUpgrade levels for upgradePrice, the amount OnUpgradeTypeChange computed
    /// for the current upgrade type. It does nothing in STOP and wakes a SLEEP room first. The
    /// prisoner and percentage bonuses are computed from the old and new counts before
    /// roomData.Upgrade changes them, and the mine totals are refreshed afterwards.
    /// </summary>
    public void OnUpgradeRoom()
    {
        if (state == ROOM_STATE.STOP) return;
        if (state == ROOM_STATE.SLEEP)
        {
            State = ROOM_STATE.NORMAL;
            for (int i = 0; i < listMiner.Count; i++)
            {
                listMiner[i].Work();
            }
        }
        int addUpgrade = roomData.maxUpgrade;
        // Captured before the upgrade, so both bonus ranges run from oldLevel to oldLevel +
        // addUpgrade.
        int oldLevel = roomData.GetUpgradeTime();
        if (VangManager.GetInstance().SpendVang(upgradePrice))
        {
            //phan thuong xay dung
            int prison = DALVEREX_FormulaSystem.ResetSystemGeneratorUpgradePrisonerBonus(index, oldLevel, oldLevel + addUpgrade);
            Vector3 pos = roomModel.transform.position;
            pos.z = -1.3f;
            if(roomUI != null)
                GameManager.instance.ShowTextUpgrade(string.Format("+{0} prisoner", prison), roomUI.textCoinValue.transform.position, Color.white);
            //neu thay doi phan tram thuong -> hien hien % 
            int per = (int)DALVEREX_BaseGameDataMethodExtension.GetPercentageBonusUpgrade(index, oldLevel, oldLevel + addUpgrade);
            if (per > 0)
            {
                // The wording follows the same cycle split as CheckCoinValue: per-second rooms
                // gain revenue, and longer cycles gain working speed.
                if (roomData.GetCoinTime() <= 1f)
                {
                    if (roomUI != null)
                        GameManager.instance.ShowTextUpgrade(string.Format("+{0}% revenue", per), roomUI.textCoinValue.transform.position, Color.white);
                }
                else
                {
                    if (roomUI != null)
                        GameManager.instance.ShowTextUpgrade(string.Format("+{0}% working speed", per), roomUI.textCoinValue.transform.position, Color.white);
                }
            }

            roomData.Upgrade(addUpgrade);
            if (roomUI != null)
                GameManager.instance.ShowText("Level +" + addUpgrade, roomUI.textUpgradeProcess.transform.position + Vector3.up * 0.5f, Color.yellow);
            // After every upgrade, the first mine in listMine recalculates its rate and prisoner
            // total.
            GameManager.instance.listMine[0].SetVangPerSecond();
            GameManager.instance.listMine[0].TotalPrison();
            Mission.UpgradeRoom(index, roomData.GetUpgradeTime());
            GameManager.instance.AddTapEffect();
            SoundManager.PlaySound("upgrade");
        }
        else
        {
            SoundManager.PlaySound("click1");
            GameManager.instance.ShowMessage("Not enough coins.");
        }
    }

    public void ActiveMine1()
    {
    }

    /// <summary>
    /// Runs when the barrier is removed and affects only LOCK or CLOSE rooms. If the remote flag
    /// _BarrierUnlock is set, the room opens without payment.
    /// </summary>
    public void OnRemoveBarrier()
    {
        if(state == ROOM_STATE.LOCK || state == ROOM_STATE.CLOSE)
        {
            if (roomUI != null)
            {
                roomUI.lockView.SetActive(true);
                roomUI.btUnlock.gameObject.SetActive(true);
            }
            if (RemoteConfigController.GetInstance()._BarrierUnlock)
            {
                OnUnlockRoom();
            }
        }
    }

    /// <summary>
    /// Spawns the background model once per show, plus a floor whose prefab follows index % 4.
    /// Remainders 0, 1 and 3 use Floor1_, Floor2_ and Floor4_ with the mine index appended, and
    /// remainder 2 always uses Floor3. In mine 2, index 6 gets Floor3 and index 5 gets Floor2_2.
    /// Mine 0 uses the plain RoomModel background.
    /// </summary>
    public void InitFloor()
    {
        string materialName = "RoomModel";
        if (GameManager.CurrentMineIndex > 0)
        {
            materialName = "RoomModel_" + GameManager.CurrentMineIndex; 
        }

        if (bgRoomModel == null)
        {
            bgRoomModel = MyPool.SpawnObj("Mine", materialName, roomModel);
            bgRoomModel.localPosition = Vector3.zero;
            bgRoomModel.localScale = Vector3.one;
            bgRoomModel.localEulerAngles = Vector3.zero;
            this._roomViewModel = bgRoomModel.GetComponent<RoomView>();
        }
        if (index % 4 == 0)
        {
            floorObj = MyPool.SpawnObj("Mine", "Floor1_" + GameManager.CurrentMineIndex, roomModel);
        }
        else if (index % 4 == 1)
        {
            floorObj = MyPool.SpawnObj("Mine", "Floor2_" + GameManager.CurrentMineIndex, roomModel);
        }
        else if (index % 4 == 2)
        {
            floorObj = MyPool.SpawnObj("Mine", "Floor3", roomModel);
        }
        else if (index % 4 == 3)
        {
            floorObj = MyPool.SpawnObj("Mine", "Floor4_" + GameManager.CurrentMineIndex, roomModel);
        }
        if (floorObj != null)
        {
            floorObj.localScale = Vector3.one;
            floorObj.localPosition = Vector3.zero;
            floorObj.localEulerAngles = Vector3.zero;
        }
    }

    /// <summary>
    /// Full repaint of a live roomUI. It runs only where roomUI is set, so it uses it without
    /// checks. It sets views by state, the room name, the anger and happiness markers, upgrade and
    /// unlock labels, button sprites and the manager avatar.
    /// </summary>
    private void UpdateRoomUI()
    {
        switch (state)
        {
            case ROOM_STATE.LOCK:
            case ROOM_STATE.CLOSE:
                if (index == Constant.START_ROOM[0] || index == Constant.START_ROOM[1] || index == Constant.START_ROOM[2] || index == Constant.START_ROOM[3] || index == Constant.START_ROOM[4])
                {
                    roomUI.lockView.SetActive(true);
                    roomUI.emptyView.SetActive(false);
                }
                else if (index > 0 && GetRoomState(index - 1) <= (int)ROOM_STATE.CLOSE)
                {
                    roomUI.lockView.SetActive(false);
                    roomUI.emptyView.SetActive(true);
                }
                else
                {
                    roomUI.lockView.SetActive(true);
                    roomUI.emptyView.SetActive(false);
                }
                roomUI.roomView.SetActive(false);
                roomUI.btUnlock.gameObject.SetActive(true);
                break;
            case ROOM_STATE.NORMAL:
            case ROOM_STATE.SLEEP:
            case ROOM_STATE.FIGHT:
                {
                    roomUI.lockView.SetActive(false);
                    roomUI.emptyView.SetActive(false);
                    roomUI.roomView.SetActive(true);
                    CheckCoinValue();
                    StopWarning();
                    if (state == ROOM_STATE.FIGHT)
                    {
                        if (aManager != null)
                        {
                            roomUI.healthBar.gameObject.SetActive(true);
                            roomUI.healthBar.UpdateHpInstance(1);
                        }
                    }
                    break;
                }
            case ROOM_STATE.FAIL:
                {
                    roomUI.lockView.SetActive(false);
                    roomUI.emptyView.SetActive(false);
                    roomUI.roomView.SetActive(true);
                    RoomFail();
                    break;
                }
            case ROOM_STATE.STOP:
                roomUI.lockView.SetActive(false);
                roomUI.emptyView.SetActive(false);
                roomUI.roomView.SetActive(true);
                roomUI.textCoinValue.text = "Stop";
                roomUI.processAngry.fillAmount = 1;
                roomUI.imgAngry.transform.localPosition = Vector3.up * 114;
                Warning();
                break;
        }
        // The cell number is one more than the offset from a START_ROOM entry. The scan runs
        // backward and takes the first entry not above index, so an index 3 above that entry reads
        // "Cell 4". roomIndex / 4 also picks the empty-view material: offsets 0–3 use the first
        // and 4–7 the second.
        int roomIndex = 0;
        for(int i = Constant.START_ROOM.Length - 1; i >= 0; i--)
        {
            if(index >= Constant.START_ROOM[i])
            {
                roomIndex = index - Constant.START_ROOM[i];
                break;
            }
        }
        string roomName = "Cell " + (roomIndex + 1);
        roomUI.textRoomName.text = roomName;
        roomUI.textUnlockRoom.text = "Unlock " + roomName;
        float percent = totalAngry / 100f;
        roomUI.imgAngry.transform.localPosition = Vector3.up * percent * 114;
        roomUI.processAngry.fillAmount = Mathf.Min(1, percent);
        if (state == ROOM_STATE.STOP)
        {
            roomUI.textCoinValue.text = "Stop";
        }
        roomUI.textUpgradeProcess.text = roomData.GetUpgradeTime().ToString();
        roomUI.processUpgrade.fillAmount = roomData.GetUpgradeTime() % 100 / 100f;
        roomUI.upgradePoints.GetComponent<RectTransform>().sizeDelta = new Vector2(1 + 21 * roomData.UpgradeLevel, 23);
        OnUpgradeTypeChange();
        UpdateAngryVelocity();
        if (roomData.GetCoinTime() <= 1)
        {
            // Uses valueOnline alone, without the manager and boost factors that CheckCoinValue
            // applies.
            roomUI.textCoinValue.text = Constant.ToDoubleString(roomData.vangPerSecond * GameManager.instance.valueOnline);
            roomUI.fillEffect.SetActive(true);

            roomUI.textCoinValue.text += "/s";
        }
        else
        {
            roomUI.textCoinValue.text = Constant.ToDoubleString(roomData.coinValue * GameManager.instance.valueOnline);
        }
        roomUI.textPriceUnlock.text = Constant.ToDoubleString(RoomData.GetUnlockPrice(index));
        if (state == ROOM_STATE.CLOSE || state == ROOM_STATE.LOCK)
        {
            // Green when the balance covers the unlock price, gray otherwise; OnVangChanged keeps
            // this current afterwards.
            if (VangManager.GetInstance().GetVang() >= RoomData.GetUnlockPrice(index))
            {
                roomUI.btUnlock.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.BOX_GREEN];
                roomUI.btUnlock1.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.CIRCLE_GREEN];
            }
            else
            {
                roomUI.btUnlock.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.BOX_GRAY];
                roomUI.btUnlock1.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.CIRCLE_GRAY];
            }
        }
        roomUI.boostView.SetActive(state == ROOM_STATE.BOOST);
        roomUI.happy.SetActive(state == ROOM_STATE.NORMAL);
        roomUI.angry.SetActive(state == ROOM_STATE.STOP);
        roomUI.stopImg.SetActive(state == ROOM_STATE.STOP);
        roomUI.processHappy.fillAmount = totalHappy / 100.0f;
        roomUI.btBoost.SetActive(totalHappy >= 100);
        roomUI.lockView.GetComponent<Image>().sprite = MineAsset.Instance.mineImage;
        roomUI.emptyView.GetComponent<Image>().sprite = MineAsset.Instance.mineMaterial[roomIndex / 4];
        roomUI.avatar.Init(aManager);
        UpdateHappyEmotion();
    }
    /// <summary>
    /// Must run once before the room is used. Order matters: listMiner exists before the first
    /// State assignment, and a saved FIGHT or BOOST restarts as NORMAL and FAIL as STOP. RoomData
    /// is created only after that. The manager is found and spawned before the miners, so an open
    /// room without a manager can first become SLEEP, and miners spawned here take their mood from
    /// that state.
    /// </summary>
    public void Init(int pIndex)
    {
        isInit = true;
        listMiner = new List<Miner>();
        index = pIndex;
        totalAngry = Constant.GetFloatPref("angry" + pIndex, 100);
        totalHappy = Constant.GetFloatPref("happy" + pIndex, 25);
        // The request index is saved per room, and percentRequest is the happiness CanRequest
        // needs at that index.
        requestIndex = Constant.GetIntPref("RequestIndex" + pIndex, 0);
        percentRequest = (int)DALVEREX_BaseGameDataMethodExtension.GiftPercentageAppear(requestIndex);
        State = (ROOM_STATE)GetRoomState(index);
        if (state == ROOM_STATE.FIGHT || state == ROOM_STATE.BOOST)
        {
            State = ROOM_STATE.NORMAL;
        }
        if (state == ROOM_STATE.FAIL)
        {
            State = ROOM_STATE.STOP;
        }
        roomData = new RoomData();
        roomData.Init(index, OnChangeStats);
        int time = roomData.GetUnlockTime();
        rushValue = Mathf.Max(1, time / 60);
        if (state == ROOM_STATE.UNLOCKING)
        {
            string date = Constant.GetStringPref("UnlockTime" + index, string.Empty);
            _datetimeUnlock = System.Convert.ToDateTime(date);
            // Seconds elapsed since the stored start time, which Convert.ToDateTime parses from
            // the saved string.
            tmpTime = (float)(System.DateTime.Now - _datetimeUnlock).TotalSeconds;
        }
        aManager = null;
        // The first manager whose roomIndex matches this room is used.
        for (int i = 0; i < GameData.GetInstance().listManagerData.listManager.Count; i++)
        {
            if (GameData.GetInstance().listManagerData.listManager[i].roomIndex == index)
            {
                aManager = GameData.GetInstance().listManagerData.listManager[i];
                break;
            }
        }
        SpawnManager();
        if (!IsLock())
        {
            // An open room with no manager sleeps, unless it was saved in STOP.
            if (aManager == null && state != ROOM_STATE.STOP)
            {
                State = ROOM_STATE.SLEEP;
            }

            // On the fresh list this spawns UpgradeLevel + 1 miners. Without isActive, each
            // follows the room state.
            if (roomData.UpgradeLevel >= listMiner.Count)
            {
                int number = roomData.UpgradeLevel - listMiner.Count;
                for (int i = 0; i <= number; i++)
                {
                    SpawnMiner();
                }
            }
        }
        OnChangeStats();
        if (barrier != null)
            barrier.Init();
        // Subscribed here rather than in OnEnable, and released only in OnDestroy.
        GameManager.OnRemoveManager += OnRemoveManager;
        if (roomUI != null)
            UpdateRoomUI();
    }
    private void OnBoostGunChange()
    {
        CheckGuns();
    }
    private void SpawnManager()//nam manager dang mac mac tren room
    {
        // Spawns the Manager model under roomModel and binds it to aManager and this room; without
        // a manager it does nothing.
        if (aManager != null)
        {
            Transform managerTransform = MyPool.SpawnObj("GamePool", "Manager", roomModel);
            managerTransform.localEulerAngles = Vector3.zero;
            managerTransform.localScale = Vector3.one;
            managerModel = managerTransform.GetComponent<Manager>();
            managerModel.Init(aManager, this);
        }
    }
    /// <summary>
    /// Picks the prefab by index % 4: 0 and 1 use MinerWorker, 2 uses MinerMoving, and anything
    /// else MinerKhoan. isActive forces Work, as after an unlock or upgrade. Otherwise STOP makes
    /// the miner Angry, SLEEP puts it to Sleep, and every other state sets it to Work.
    /// </summary>
    private void SpawnMiner(bool isActive = false)
    {
        Transform minerTransform = null;
        if (index % 4 == 0)
        {
            minerTransform = MyPool.SpawnObj("GamePool", "MinerWorker", roomModel);
        }
        else if (index % 4 == 1)
        {
            minerTransform = MyPool.SpawnObj("GamePool", "MinerWorker", roomModel);
        }
        else if (index % 4 == 2)
        {
            minerTransform = MyPool.SpawnObj("GamePool", "MinerMoving", roomModel);
        }
        else
        {
            minerTransform = MyPool.SpawnObj("GamePool", "MinerKhoan", roomModel);
        }
        minerTransform.localEulerAngles = Vector3.zero;
        minerTransform.localScale = Vector3.one;
        Miner miner = minerTransform.GetComponent<Miner>();
        miner.Init(this);
        listMiner.Add(miner);

        if (isActive)
        {
            miner.Work();
            return;
        }

        if (state == ROOM_STATE.STOP)
        {
            miner.Angry();
            return;
        }

        if (this.state == ROOM_STATE.SLEEP)
        {
            miner.Sleep();
            return;
        }
        
        miner.Work();
    }

    void SaveRoomState()
    {
        // Saves under "RoomState" + index, which GetRoomState reads; the lock and empty views of
        // neighbouring rooms depend on it.
        Constant.SetIntPref("RoomState" + index, (int)state);
    }

    public static int GetRoomState(int index)
    {
        // Returns 0 (LOCK) when nothing has been saved.
        return Constant.GetIntPref("RoomState" + index, 0);
    }

    /// <summary>
    /// Resets a room's prefs without an instance. LOCK and UNLOCKING become LOCK and every other
    /// state becomes CLOSE; the upgrade time is set to 1 and the level to 0. _Reset applies the
    /// same state rule to a live room.
    /// </summary>
    public static void ResetMineInstance(int index)
    {
        int state = GetRoomState(index);
        if (state == (int)ROOM_STATE.UNLOCKING || state == (int)ROOM_STATE.LOCK)
        {
            state = (int)ROOM_STATE.LOCK;
        }
        else
        {
            state = (int)ROOM_STATE.CLOSE;

        }
        Constant.SetIntPref("RoomState" + index, state);
        Constant.SetIntPref("RoomUpgradeTime_" + index, 1);
        Constant.SetIntPref("RoomLevelUpgrade_" + index, 0);
    }

    /// <summary>
    /// Returns a live room to its locked form. RoomData is reset, the manager is dropped and its
    /// model reset, and the state becomes LOCK or CLOSE by the ResetMineInstance rule. Miners are
    /// reset and cleared, anger 100 and happiness 0 are saved, and the timers are zeroed.
    /// </summary>
    public void _Reset()
    {

        roomData.Reset();
        if (aManager != null)
        {
            
            aManager = null;
        }
        if (managerModel != null)
        {
            managerModel._Reset();
            managerModel = null;
        }
        if (roomUI != null)
        {
            roomUI.avatar.Init(aManager);
        }
        if (state == ROOM_STATE.UNLOCKING || state == ROOM_STATE.LOCK)
        {
            State = ROOM_STATE.LOCK;
        }
        else
        {
            State = ROOM_STATE.CLOSE;
        }
        for (int i = 0; i < listMiner.Count; i++)
        {
            listMiner[i].Reset();
        }
        listMiner.Clear();
        totalAngry = 100;
        totalHappy = 0;
        UpdateHappyEmotion();
        Constant.SetFloatPref("angry" + index, totalAngry);
        Constant.SetFloatPref("happy" + index, totalHappy);
        tmpAngry = 0;
        tmpTime = 0;
        if (barrier != null)
            barrier.OnReset();
    }
    /// <summary>
    /// Spends the unlock price. On success it saves IsUnLock and opens the room, and unlocking room
    /// 2 from LOCK also shows the first boost offer unless the tutorial was reset. The tap effect
    /// and sound play whether or not the spend succeeded.
    /// </summary>
    public void OnUnlockClick()
    {
        if (VangManager.GetInstance().SpendVang(RoomData.GetUnlockPrice(index)))
        {
            if (state == ROOM_STATE.LOCK)
            {
                Constant.SetBoolPref("IsUnLock" + index, true);
                OnUnlockRoom();
                if (index == 2 && !GameManager.instance.tutorialView.isTutReset)
                {
                    AdBoostController.instance.OnShowBoostFirstTime();
                }
            }
            else
            {
                Constant.SetBoolPref("IsUnLock" + index, true);
                OnUnlockRoom();
            }
        }
        GameManager.instance.AddTapEffect();
        SoundManager.PlaySound("upgrade");
    }
    /// <summary>
    /// Per-frame work happens only for UNLOCKING, NORMAL, STOP, BOOST and FIGHT. Visibility is
    /// checked every frame in every state.
    /// </summary>
    private void Update()
    {
        switch (state)
        {
            case ROOM_STATE.UNLOCKING:
                OnUnlockingUpdate();
                break;
            case ROOM_STATE.NORMAL:
                OnNormalUpdate();
                OnUpdateGunNormal();
                break;
            case ROOM_STATE.STOP:
                OnStopUpgrade();
                break;
            case ROOM_STATE.BOOST:
                OnBoostUpdate();
                break;
            case ROOM_STATE.FIGHT:
                OnFightUpdate();
                break;
        }

        CheckVisible();
    }
    /// <summary>
    /// Carries leftover time between auto-taps.
    /// </summary>
    private float tmpTimeFight = 0;
    /// <summary>
    /// Acts only while auto-tap is on. It keeps the attack clip playing, turns the gun toward the
    /// first enemy and auto-taps every 1 / _GunDamage seconds. Subtracting the interval keeps the
    /// remainder, so with _GunDamage 4 taps come every 0.25 s even when frame times vary.
    /// </summary>
    void OnFightUpdate()
    {
        if (_roomViewModel != null && IsGunActive())
        {
            _roomViewModel.gunView.SetActive(true);
            if (!_roomViewModel.gun.GetCurrentAnimatorStateInfo(0).IsName("attack"))
            {
                _roomViewModel.gun.Play("attack");
            }
            if (GameManager.instance.MonsterEvent != null && GameManager.instance.MonsterEvent.listEnemy.Count > 0)
            {
                Enemy enemy = GameManager.instance.MonsterEvent.listEnemy[0];
                UpdateGunPosition(enemy.transform.position);
                tmpTimeFight += Time.deltaTime;
                float time = 1 / RemoteConfigController.GetInstance()._GunDamage;
                if (tmpTimeFight >= time)
                {
                    tmpTimeFight -= time;
                    GameManager.instance.MonsterEvent.OnRoomAutoTap();
                }
            }
        }
        
    }

    private bool IsGunActive()
    {
        // Auto-tap is on through the auto pack or the AUTO_TAP boost.
        return GameManager.instance.isAutoPack || BoostManager._instance._isBoosts[(int)BoostManager.BoostType.AUTO_TAP];
    }

    private float currentGunRotation = 0;
    /// <summary>
    /// In NORMAL with the auto pack, eases the gun back toward 0 degrees, closing a fraction
    /// deltaTime * 10 of the remaining angle each frame.
    /// </summary>
    void OnUpdateGunNormal()
    {
        if (_roomViewModel != null && GameManager.instance.isAutoPack)
        {
            Transform parent = _roomViewModel.gun.transform.parent;
            currentGunRotation = Mathf.Lerp(currentGunRotation, 0, Time.deltaTime * 10);
            parent.localEulerAngles = Vector3.forward * currentGunRotation;
        }
    }

    /// <summary>
    /// Aims the gun's parent at position with a 5-degree offset, easing by the same fraction as the
    /// return to rest.
    /// </summary>
    void UpdateGunPosition(Vector3 position)
    {
        if(_roomViewModel != null)
        {
            Transform parent = _roomViewModel.gun.transform.parent;
            float angle = GetAngle(parent.position, position) + 5;
            currentGunRotation = Mathf.Lerp(currentGunRotation, angle, Time.deltaTime * 10);
            parent.localEulerAngles = Vector3.forward * currentGunRotation;
        }
    }

    /// <summary>
    /// Each happy-mode coin is worth six seconds of vangPerSecond times the VALUE_ONLINE skill,
    /// raised by the RATE_HAPPYMODE slots and the boost factor. At 10 per second, skill 1 and no
    /// boosts, that is 60. Each miner rolls HappyModeCoinRandomValue with the manager's control, or
    /// 0 without a manager, and drops a coin on a positive roll; coins wait in listDropCoin for a
    /// tap.
    /// </summary>
    void SpawnCoin()
    {
        float valueCurrency = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.VALUE_ONLINE);
        double value = roomData.vangPerSecond * 6 * valueCurrency;
        if(aManager != null)
        {
            if(aManager.abilityType == ManagerData.TYPE_ABILITY.RATE_HAPPYMODE)
            {
                value += value * aManager.abilityRate;
            }
            if (aManager.abilityType1 == ManagerData.TYPE_ABILITY.RATE_HAPPYMODE)
            {
                value += value * aManager.abilityRate1;
            }
        }
        //Boost Vang
        float vangBoost = BoostManager._instance._isBoosts[(int)BoostManager.BoostType.COIN] ? 40 : 1;
        if (AdBoostController.instance.ActiveEventCount == 1)
        {
            vangBoost += 1.75f;
        }
        else if (AdBoostController.instance.ActiveEventCount > 1)
        {
            vangBoost += 2;
        }
        value *= vangBoost;
        for (int i = 0; i < listMiner.Count; i++)
        {
            int control = aManager != null ? aManager.GetControl() : 0;
            int randomValue = DALVEREX_FormulaSystem.HappyModeCoinRandomValue(control);
            if(randomValue > 0)
            {
                Transform effect = MyPool.SpawnObj("UI", "CoinEffect", this.transform);
                effect.position = this.listMiner[i].transform.position + Vector3.up;
                // Keeps the coin on the room's local z plane after it is placed in world space.
                effect.localPosition = new Vector3(effect.localPosition.x, effect.localPosition.y, 0);
                effect.GetComponent<CoinEffect>().Init(value, Constant.ToDoubleString(value), aManager != null);
                listDropCoin.Add(effect.GetComponent<CoinEffect>());
            }
        }
    }

    /// <summary>
    /// With a manager, each whole second removes ROOM_DEANGRY[UpgradeLevel] scaled by 1 + manage *
    /// level / 10. A table entry of 5 at level 2 with manage 3 removes 8, so the table needs an
    /// entry for every reachable level. Without a manager only taps lower anger. At 0 or below,
    /// anger refills, happiness empties and the room returns to NORMAL.
    /// </summary>
    void OnStopUpgrade()
    {
        if (aManager != null)
        {
            tmpAngry += Time.deltaTime;
            if (tmpAngry > 1)
            {
                tmpAngry -= 1;
                float deAngry = Constant.ROOM_DEANGRY[roomData.UpgradeLevel] * (1 + aManager.manage * roomData.UpgradeLevel / 10.0f);
                // The sign is forced negative, so a table entry of either sign lowers anger.
                if (deAngry >= 0) deAngry *= -1;
                totalAngry = Mathf.Max(0, totalAngry + deAngry);
                float percent = totalAngry / 100.0f;
                if (roomUI != null)
                {
                    roomUI.processAngry.fillAmount = percent;
                    roomUI.arrowAngry.SetActive(true);
                }
                Constant.SetFloatPref("angry" + index, totalAngry);
            }
        }
        else
        {
            if (roomUI != null)
                roomUI.arrowAngry.SetActive(true);
        }
        float angryFill = totalAngry / 100f;
        if (roomUI != null)     
            roomUI.imgAngry.transform.localPosition = Vector3.Lerp(roomUI.imgAngry.transform.localPosition, Vector3.up * angryFill * 114, Time.deltaTime * 5);
        if (totalAngry <= 0)
        {
            totalAngry = 100;
            totalHappy = 0;
            if (roomUI != null)
            {
                roomUI.imgAngry.transform.localPosition = Vector3.up * 114;
                roomUI.processAngry.fillAmount = 1;
                roomUI.imgHappy.transform.localPosition = Vector3.zero;
                roomUI.angry.SetActive(false);
                roomUI.happy.SetActive(true);
            }
            UpdateHappyEmotion();
            this.State = ROOM_STATE.NORMAL;
            for (int i = 0; i < listMiner.Count; i++)
            {
                listMiner[i].Work();
            }
        }
    }

    /// <summary>
    /// Completes the unlock on the first frame spent in UNLOCKING; no elapsed time is checked here.
    /// </summary>
    void OnUnlockingUpdate()
    {
        OnUnlockRoom();
    }

    
    public static bool IsUnlock(int roomIndex)
    {
        // Reads the per-room IsUnLock flag that the unlock paths save before opening a room.
        return Constant.GetBoolPref("IsUnLock" + roomIndex, false);
    }
    /// <summary>
    /// Opens the room: NORMAL state, the floor and guns if not built yet, stats, and miners forced
    /// to work. It then shows prisoner text and sends the OnUnlockRoom broadcast that lets the next
    /// room show its unlock button. It records the highest unlocked index, refreshes mine totals,
    /// plays effects and reports the mission. A manager whose lastRoomIndex is this room is then
    /// reassigned to it.
    /// </summary>
    void OnUnlockRoom()
    {
        State = ROOM_STATE.NORMAL;
        if (floorObj == null)
        {
            InitFloor();
            CheckGuns();
        }
        OnChangeStats();
        if (roomData.UpgradeLevel >= listMiner.Count)
        {
            int number = roomData.UpgradeLevel - listMiner.Count;
            for (int i = 0; i <= number; i++)
            {
                SpawnMiner(true);
            }
        }
        if (roomUI != null)
            roomUI.textUpgradePrice.text = Constant.ToDoubleString(upgradePrice);
        int prison = DALVEREX_FormulaSystem.ResetSystemGeneratorUnlockPrisonerNumber(index);
        Vector3 pos = roomModel.transform.position;
        pos.z = -1.3f;
        GameManager.instance.ShowTextUpgrade(string.Format("+{0} prisoner", prison), pos, Color.white);
        GameManager.OnUnlockRoom.Invoke(index);
        int maxUnlock = Constant.GetIntPref("MaxUnlock", 0);
        // Only a new highest index is stored and reported as a user property.
        if (maxUnlock < index)
        {
            maxUnlock = index;
            Constant.SetIntPref("MaxUnlock", maxUnlock);
            Constant.LogUserProperty("max_unlock", maxUnlock.ToString());
        }
        GameManager.instance.listMine[0].SetVangPerSecond();
        GameManager.instance.listMine[0].TotalPrison();
        if (roomUI != null)
        {
            MyPool.SpawnObj("GamePool", "Explosion", roomUI.lockView.transform.position, Quaternion.identity);
        }
        SoundManager.PlaySound("cell_unlock");
        Mission.UnlockRoom(index);
        if (aManager == null)
        {
            for (int i = 0; i < GameData.GetInstance().listManagerData.listManager.Count; i++)
            {
                if (GameData.GetInstance().listManagerData.listManager[i].lastRoomIndex == index)
                {
                    aManager = GameData.GetInstance().listManagerData.listManager[i];
                    aManager.roomIndex = aManager.lastRoomIndex;
                    SpawnManager();
                    if(roomUI != null)
                    {
                        roomUI.avatar.Init(aManager);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// tmpTime runs up to GetCoinTime() while the bar fills; for cycles of one second or less the
    /// bar stays full. Then one payout is made and tmpTime restarts. A 3 s cycle fills over 3 s and
    /// pays coinValue through AddVangInstance, and shorter cycles pay vangPerSecond through
    /// AddVang. The multipliers match CheckCoinValue.
    /// </summary>
    private void UpdateCoinValue()
    {
        float time = roomData.GetCoinTime();
        if (tmpTime < time)
        {
            tmpTime += Time.deltaTime;
            float percent = 1;
            if (time > 1)
            {
                percent = tmpTime / roomData.GetCoinTime();
            }
            if (roomUI != null)
                roomUI.processCoin.fillAmount = percent;
        }
        else
        {
            tmpTime = 0;
            float value = GameManager.instance.valueOnline;
            if (aManager != null)
            {
                if (aManager.abilityType == ManagerData.TYPE_ABILITY.INCOME_BOOST)
                {
                    value += value * aManager.abilityRate;
                }
                if (aManager.abilityType1 == ManagerData.TYPE_ABILITY.INCOME_BOOST)
                {
                    value += value * aManager.abilityRate1;
                }
            }
            //Boost Vang
            float vangBoost = BoostManager._instance._isBoosts[(int)BoostManager.BoostType.COIN] ? 40 : 1;
            if (AdBoostController.instance.ActiveEventCount == 1)
            {
                vangBoost += 1.75f;
            }
            else if (AdBoostController.instance.ActiveEventCount > 1)
            {
                vangBoost += 2;
            }
            if (time > 1)
            {
                double earned = roomData.coinValue * value * vangBoost;
                VangManager.GetInstance().AddVangInstance(earned);
                Mission.MineCoin(earned);
            }
            else
            {
                double earned = roomData.vangPerSecond * value * vangBoost;
                VangManager.GetInstance().AddVang(earned);
                Mission.MineCoin(earned);
            }
        }
    }

    /// <summary>
    /// Runs the coin cycle, then the happiness tick. When tmpAngry * angryVelocity reaches 10 and
    /// the room has a manager, a visible UI gets five HappyEffect objects sent from the manager
    /// model toward the happy icon, each given 2 and this room. Offscreen, AddHappy(10) is called
    /// instead. Rooms without a manager only reset the timer.
    /// </summary>
    void OnNormalUpdate()
    {
        UpdateCoinValue();
        tmpAngry += Time.deltaTime;
        if (tmpAngry * angryVelocity >= 10)
        {
            tmpAngry = 0;
            if (managerModel != null)
            {
                if (roomUI != null)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Transform emotion = MyPool.SpawnObj("UI", "HappyEffect", roomUI.roomView.transform);
                        emotion.transform.position = managerModel.transform.position + Vector3.up;
                        emotion.GetComponent<HappyEffect>().Init(roomUI.happy.transform.localPosition, 2, this);
                    }
                    
                }
                else
                {
                    AddHappy(10);
                }
            }
            UpdateHappyEmotion();
            Constant.SetFloatPref("happy" + index, totalHappy);
        }
        if (roomUI != null)
        {
            float percent = totalHappy / 100f;
            // Eases the happy marker toward percent * 114 so that changes animate.
            roomUI.imgHappy.transform.localPosition = Vector3.Lerp(roomUI.imgHappy.transform.localPosition, Vector3.up * percent * 114, Time.deltaTime *5);
        }
    }

    /// <summary>
    /// When happiness is full, an AUTO_HAPPYMODE slot starts happy mode. The first OnBoostClick
    /// drops happiness to 90, so two such slots still start it only once. It then repaints the bar
    /// and the face: below 10% face 0, below 25% face 1, below 50% face 2, below 75% face 3, else
    /// face 4, so 30 shows face 2.
    /// </summary>
    private void UpdateHappyEmotion()
    {
        if(TotalHappy >= 100 && aManager !=  null)
        {
            if(aManager.abilityType == ManagerData.TYPE_ABILITY.AUTO_HAPPYMODE)
            {
                OnBoostClick();
            }
            if (aManager.abilityType1 == ManagerData.TYPE_ABILITY.AUTO_HAPPYMODE)
            {
                OnBoostClick();
            }
        }
        if (roomUI != null)
        {
            float factor = totalHappy / 100.0f;
            roomUI.processHappy.fillAmount = totalHappy / 100.0f;
            roomUI.btBoost.SetActive(totalHappy >= 100);
            if (factor < 0.1f)
            {
                roomUI.imgHappy.sprite = GameManager.instance.emotions[0];
            }
            else if (factor < 0.25f)
            {
                roomUI.imgHappy.sprite = GameManager.instance.emotions[1];
            }
            else if (factor < 0.5f)
            {
                roomUI.imgHappy.sprite = GameManager.instance.emotions[2];
            }
            else if (factor < 0.75f)
            {
                roomUI.imgHappy.sprite = GameManager.instance.emotions[3];
            }
            else
            {
                roomUI.imgHappy.sprite = GameManager.instance.emotions[4];
            }
        }

    }
    /// <summary>
    /// Repaints the upgrade and unlock buttons for the new balance. In MAX upgrade type the price
    /// is recomputed here as well; other types keep the price from the last stats or type change.
    /// </summary>
    void OnVangChanged()
    {
        

        if (roomUI != null)
        {
            if (VangManager.GetInstance().GetVang() >= upgradePrice)
            {
                roomUI.btUpgrade.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.BOX_YELLOW];
                roomUI.btUpgradeInside.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.CIRCLE_YELLOW];
            }
            else
            {
                roomUI.btUpgrade.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.BOX_GRAY];
                roomUI.btUpgradeInside.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.CIRCLE_GRAY];
            }

            if (!IsUnlock(index))
            {
                if (VangManager.GetInstance().GetVang() >= RoomData.GetUnlockPrice(index))
                {
                    roomUI.btUnlock.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.BOX_GREEN];
                    roomUI.btUnlock1.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.CIRCLE_GREEN];
                }
                else
                {
                    roomUI.btUnlock.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.BOX_GRAY];
                    roomUI.btUnlock1.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.CIRCLE_GRAY];

                }
            }
        }
        if (GameManager.instance.UpgradeType == GameManager.UPGRADE_TYPE.MAX)
        {
            OnUpgradeTypeChange();
        }
    }

    /// <summary>
    /// The price is the RoomData price for the upgrade type times the UPGRADE_DISCOUNT skill
    /// factor, so 1000 at factor 0.9 gives 900. It is computed even while the room is locked, so
    /// the field is current when the room opens; labels show only for open rooms.
    /// </summary>
    void OnUpgradeTypeChange()
    {
        upgradePrice = roomData.CalculateUpgradePrice(GameManager.instance.UpgradeType);
        float factor = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.UPGRADE_DISCOUNT);
        upgradePrice *= factor;
        if (IsLock())
        {
            return;
        }
        if (roomUI != null)
            roomUI.textUpgradeTime.text = "Upgrade x" + roomData.maxUpgrade;
        if (roomUI != null)
            roomUI.textUpgradePrice.text = Constant.ToDoubleString(upgradePrice);
        if (roomUI != null)
        {
            if (VangManager.GetInstance().GetVang() >= upgradePrice)
            {
                roomUI.btUpgrade.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.BOX_YELLOW];
                roomUI.btUpgradeInside.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.CIRCLE_YELLOW];
            }
            else
            {
                roomUI.btUpgrade.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.BOX_GRAY];
                roomUI.btUpgradeInside.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.CIRCLE_GRAY];
            }
        }
    }
    /// <summary>
    /// listDropCoin is created here, so collecting coins needs Start to have run. The upgrade type
    /// subscription lasts until OnDestroy, while the other handlers follow OnEnable and OnDisable.
    /// </summary>
    void Start()
    {
        listDropCoin = new List<CoinEffect>();
        GameManager.OnChangUpgradeType += OnUpgradeTypeChange;

    }

    /// <summary>
    /// Handler for OnUpdateRoomValue, also called after manager changes. It relabels the coin value
    /// and matches the coin boost effect to the COIN boost.
    /// </summary>
    private void UpdateValue()
    {
        CheckCoinValue();
        if(_roomViewModel != null)
        {
            if (BoostManager._instance._isBoosts[(int)BoostManager.BoostType.COIN])
            {
                _roomViewModel.coinBoostEffect.Play();
            }
            else
            {
                _roomViewModel.coinBoostEffect.Stop();
            }
        }
    }
    private void OnDisable()
    {
        VangManager.OnVangChanged -= OnVangChanged;
        GameManager.OnChangeManager -= OnChangeManager;
        GameManager.OnUnlockRoom -= OnUnlockRoomOther;
        GameManager.OnUpdateRoomValue -= UpdateValue;
        GameManager.OnBoostGunChange -= OnBoostGunChange;
    }
    private void OnDestroy()
    {
        VangManager.OnVangChanged -= OnVangChanged;
        GameManager.OnChangUpgradeType -= OnUpgradeTypeChange;
        GameManager.OnChangeManager -= OnChangeManager;
        GameManager.OnRemoveManager -= OnRemoveManager;
        GameManager.OnBoostGunChange -= OnBoostGunChange;
        GameManager.OnUnlockRoom -= OnUnlockRoomOther;
        GameManager.OnUpdateRoomValue -= UpdateValue;
    }
    /// <summary>
    /// Subscribes the per-enable handlers. After Init, it refreshes the unlock price and button
    /// colour for locked rooms, or the upgrade price and coin label for open ones, then shows the
    /// room if it is hidden.
    /// </summary>
    private void OnEnable()
    {
        VangManager.OnVangChanged += OnVangChanged;
        GameManager.OnChangeManager += OnChangeManager;
        GameManager.OnUnlockRoom += OnUnlockRoomOther;
        GameManager.OnUpdateRoomValue += UpdateValue;
        GameManager.OnBoostGunChange += OnBoostGunChange;

        if (isInit)
        {
            if (state == ROOM_STATE.CLOSE || state == ROOM_STATE.LOCK)
            {
                if (roomUI != null)
                {
                    roomUI.textPriceUnlock.text = Constant.ToDoubleString(RoomData.GetUnlockPrice(index));
                    if (VangManager.GetInstance().GetVang()>= RoomData.GetUnlockPrice(index))
                    {
                        roomUI.btUnlock.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.BOX_GREEN];
                        roomUI.btUnlock1.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.CIRCLE_GREEN];
                    }
                    else
                    {
                        roomUI.btUnlock.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.BOX_GRAY];
                        roomUI.btUnlock1.sprite = GameManager.instance.buttonGray[(int)GameManager.BUTTON_SPRITE.CIRCLE_GRAY];
                    }
                }
            }
            else
            {
                OnUpgradeTypeChange();
                CheckCoinValue();
            }
            if (IsShow == false)
            {
                OnShow();
            }
        }
    }

    /// <summary>
    /// Only the next room, where index - 1 equals roomID, reacts to an unlock. While still locked,
    /// it swaps the empty view for the lock view unless an active barrier covers it. It shows the
    /// unlock button, except for room 1 before tutorial step 3.
    /// </summary>
    private void OnUnlockRoomOther(int roomID)
    {
        if (roomID == index - 1)
        {
            if (state == ROOM_STATE.CLOSE || state == ROOM_STATE.LOCK)
            {
                if (barrier == null || !barrier.gameObject.activeInHierarchy)
                {
                    if (roomUI != null)
                    {
                        roomUI.lockView.SetActive(true);
                        if (roomUI.emptyView != null)
                            roomUI.emptyView.SetActive(false);
                    }
                }
                if (index == 1 && GameManager.instance.tutorialView.tutIndex < 3)
                {
                    if (roomUI != null)
                        roomUI.btUnlock.gameObject.SetActive(false);
                }
                else
                {
                    if (roomUI != null)
                        roomUI.btUnlock.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Rooms within 12 world units of y = 0 are shown, and farther ones hand their pooled objects
    /// back. This runs every frame, but OnShow and OnHide fire only when isShow changes.
    /// </summary>
    void CheckVisible()
    {
        if (Mathf.Abs(transform.position.y) < 12f)
        {
            if (isShow == false)
            {
                OnShow();
            }
        }
        else
        {
            if (isShow)
            {
                OnHide();
            }
        }
    }

    /// <summary>
    /// Rebuilds what OnHide released: the floor (only for open rooms), the gun, the remembered
    /// warning clip, the boost light and the coin boost effect. It then spawns a pooled RoomUI
    /// placed first among its siblings and repaints everything.
    /// </summary>
    public void OnShow()
    {
        IsShow = true;
        if (floorObj == null && state > ROOM_STATE.CLOSE)
        {
            InitFloor();
        }
        CheckGuns();
        if(_roomViewModel != null)
        {
            _roomViewModel.warning.Play(currentWarningAnimation);
        }
        if(state == ROOM_STATE.BOOST)
        {
            _roomViewModel.lightEffect.Play();
        }
        if (_roomViewModel != null)
        {
            if (BoostManager._instance._isBoosts[(int)BoostManager.BoostType.COIN])
            {
                _roomViewModel.coinBoostEffect.Play();
            }
            else
            {
                _roomViewModel.coinBoostEffect.Stop();
            }
        }
        UpdateValue();
        if (roomUI == null)
        {
            roomUI = MyPool.SpawnObj("UI", "RoomUI", transform).GetComponent<RoomUI>();
            roomUI.Init(this);
            roomUI.transform.localPosition = Vector3.zero;
            roomUI.transform.SetSiblingIndex(0);
            UpdateRoomUI();
        }
        else
        {
            UpdateRoomUI();
        }
    }

    /// <summary>
    /// While auto-tap is on, shows the gun with its saved angle and clip; otherwise hides the gun
    /// and its effect.
    /// </summary>
    private void CheckGuns()
    {
        if (_roomViewModel != null) {
            if (IsGunActive())
            {
                _roomViewModel.gunView.SetActive(true);
                _roomViewModel.gunParent.localEulerAngles = currentGunRotation * Vector3.forward;
                _roomViewModel.gun.Play(currentGunAnimation);
            }
            else
            {
                _roomViewModel.gunView.SetActive(false);
                _roomViewModel.gunEffect.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the background, floor and RoomUI to their pools and clears the references, so view
    /// code is skipped until OnShow.
    /// </summary>
    public void OnHide()
    {

        IsShow = false;
        if (bgRoomModel != null)
        {
            MyPool.DespawnObj("Mine", bgRoomModel);
            bgRoomModel = null;
            _roomViewModel = null;
        }
        if (floorObj != null)
        {
            MyPool.DespawnObj("Mine", floorObj);
            floorObj = null;
        }
        if (roomUI != null)
        {
            MyPool.DespawnObj("UI", roomUI.transform);
            roomUI = null;
        }
    }
    /// <summary>
    /// Opens the manager chooser for this room, except during a monster event or before the
    /// recruitment tutorial.
    /// </summary>
    public void OnClickAssign()
    {
        if (GameManager.instance.MonsterEvent != null)
            return;
        if (!GameManager.instance.tutorialView.isTutRecuitment)
            return;
        GameManager.instance.popupChoseManager.Active(this);
    }

    /// <summary>
    /// Only the matching room reacts. It despawns its manager model, drops the data, and refreshes
    /// the avatar, happiness rate and coin label.
    /// </summary>
    void OnRemoveManager(int roomID)
    {
        if(index == roomID)
        {
            MyPool.DespawnObj("GamePool", managerModel.transform);
            managerModel = null;
            aManager = null;
            if (roomUI != null)
                roomUI.avatar.Init(aManager);
            UpdateAngryVelocity();
            UpdateValue();
        }
    }

    /// <summary>
    /// Takes pManager when its roomIndex is this room. A different current manager is unassigned
    /// with roomIndex -1, its model is despawned and the manager list is saved; assigning the same
    /// manager again skips that.
    /// </summary>
    void OnChangeManager(ManagerData pManager)
    {
        if (pManager.roomIndex == index)
        {
            if (aManager == null)
            {
                aManager = pManager;
                SpawnManager();
            }
            else
            {
                if (pManager != aManager)
                {
                    aManager.roomIndex = -1;
                    MyPool.DespawnObj("GamePool", managerModel.transform);
                    managerModel = null;
                    aManager = pManager;
                    SpawnManager();
                    GameData.GetInstance().SaveManager();
                }
            }
            if (roomUI != null)
                roomUI.avatar.Init(aManager);
            UpdateAngryVelocity();
            UpdateValue();
            Mission.EquipGuardian(GameManager.CurrentMineIndex);
        }
    }

    /// <summary>
    /// Computes the happiness rate from this room's index, upgrade level and the manager's manage
    /// value, which is 0 without a manager. The arrow shows only for a positive rate.
    /// </summary>
    void UpdateAngryVelocity()
    {
        int roomLevel = roomData.UpgradeLevel;
        int managerLevel = 0;
        if (aManager != null)
        {
            managerLevel = aManager.manage;
        }

        angryVelocity = DALVEREX_FormulaSystem.RateFillUpHappyModePerSecond(index, roomLevel, managerLevel);
        if (roomUI != null)
        {
            if (angryVelocity > 0)
            {
                roomUI.arrow.SetActive(true);
            }
            else
            {
                roomUI.arrow.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Enters FIGHT and builds the fight stats. Damage comes from ConvertControlToDamage of the
    /// manager's control and hp from its health, each times its skill multiplier; then
    /// DECREASE_DAMAGE raises hp and DAMAGE_BOOST raises damage, compounding per slot. With health
    /// 100, hp skill 1.5 and a 0.2 DECREASE_DAMAGE slot, hp is 150, then 180. Without a manager
    /// both stay 0. hpMax is taken after all boosts.
    /// </summary>
    public void InitFight()
    {
        State = ROOM_STATE.FIGHT;
        hp = 0;
        damage = 0;
        if (aManager != null)
        {
            damage += Constant.ConvertControlToDamage(aManager.GetControl());
            hp += aManager.GetHealth();
            if(roomUI != null)
            {
                roomUI.healthBar.gameObject.SetActive(true);
                roomUI.healthBar.UpdateHpInstance(1);
            }
        }
        float damageValue = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.MANAGER_DAMAGE);
        float hpValue = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.MANAGER_HP);
        damage = damage * damageValue;
        hp = hp * hpValue;
        if (aManager != null)
        {
            if (aManager.abilityType == ManagerData.TYPE_ABILITY.DECREASE_DAMAGE)
            {
                hp += hp * aManager.abilityRate;
            }
            if (aManager.abilityType1 == ManagerData.TYPE_ABILITY.DECREASE_DAMAGE)
            {
                hp += hp * aManager.abilityRate1;
            }
        }
        if (aManager != null)
        {
            if (aManager.abilityType == ManagerData.TYPE_ABILITY.DAMAGE_BOOST)
            {
                damage += damage * aManager.abilityRate;
            }
            if (aManager.abilityType1 == ManagerData.TYPE_ABILITY.DAMAGE_BOOST)
            {
                damage += damage * aManager.abilityRate1;
            }
        }
        hpMax= hp;
        Warning();
    }

    /// <summary>
    /// Preview of fight stats as (hp, damage) in x and y. Unlike InitFight it uses the raw control
    /// value and no ability boosts.
    /// </summary>
    public static Vector2 GetFightData(ManagerData aManager)
    {
        float tamHp = 0;
        float tamDam = 0;
        if (aManager != null)
        {

            tamDam += aManager.GetControl();
            tamHp += aManager.GetHealth();
        }
        float damageValue = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.MANAGER_DAMAGE);
        float hpValue = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.MANAGER_HP);
        tamDam = tamDam * damageValue;
        tamHp = tamHp * hpValue;
        return new Vector2(tamHp,tamDam);
    }

    /// <summary>
    /// Current and maximum fight health and per-hit damage, set by InitFight.
    /// </summary>
    [HideInInspector]
    public float hp;
    [HideInInspector]
    public float hpMax;
    [HideInInspector]
    public float damage;

    /// <summary>
    /// Hides the health bar and sets the manager model and each miner running.
    /// </summary>
    public void RoomRun()
    {
        if (roomUI != null)
        {
            roomUI.healthBar.gameObject.SetActive(false);
        }
        if (managerModel != null)
        {
            managerModel.Run();
        }
        for (int i = 0; i < listMiner.Count; i++)
        {
            listMiner[i].Run();
        }
    }
    public void UpdateHealthBar()
    {
        // The bar shows hp / hpMax and stops updating once hp reaches 0.
        if (roomUI != null && hp > 0)
        {
            
            roomUI.healthBar.UpdateHpInstance(hp / hpMax);
        }
    }

    public int GetPrisoner()
    {
        // Zero while locked; otherwise the formula's total for this room's upgrade count.
        if (IsLock())
        {
            return 0;
        }
        return DALVEREX_FormulaSystem.ResetSystemGeneratorTotalPrisoner(index, roomData.GetUpgradeTime());
    }
    //boost
    public void OnBoostClick()
    {
        // Happy mode needs NORMAL and full happiness. It starts 10 seconds of BOOST, leaves
        // happiness at 90, resets the request index and logs the start.
        if(state == ROOM_STATE.NORMAL && totalHappy >= 100)
        {
            if (roomUI != null)
            {
                roomUI.btBoost.SetActive(false);
                roomUI.processBoost.fillAmount = 1;
            }
            State = ROOM_STATE.BOOST;
            totalHappy = 90;
            timeBoost = 10;

            ResetRequest();
            SoundManager.PlaySound("upgrade");
            Parameter[] parameters = new Parameter[]
            {
                   new Parameter("room_id",index),
                   new Parameter("room_lv",GetRoomLevel()),
            };
            Constant.LogFirebaseEvent("happy_mode", parameters);
            Mission.ActiveBoost(GameManager.CurrentMineIndex);
            if(aManager != null)
            {
                Mission.ActiveBoostGuardian(GameManager.CurrentMineIndex);
            }
        }
    }
    /// <summary>
    /// Seconds toward the next round of happy-mode coins.
    /// </summary>
    private float boostCoinTimer = 0;
    /// <summary>
    /// Still earns through the normal coin cycle. The bar shows remaining time over 10. A coin
    /// round spawns once more than 1 s has built up, and the timer restarts from 0, dropping the
    /// extra. When time runs out the room returns to NORMAL with happiness 25, saved.
    /// </summary>
    void OnBoostUpdate()
    {
        UpdateCoinValue();
        timeBoost -= Time.deltaTime;
        float percent = timeBoost / 10f;
        if (roomUI != null)
        {
            roomUI.processBoost.fillAmount = percent;
        }
        if(timeBoost > 0)
        {
            boostCoinTimer += Time.deltaTime;
            if(boostCoinTimer > 1)
            {
                boostCoinTimer = 0;
                SpawnCoin();
            }
        }
        else
        {
            State = ROOM_STATE.NORMAL;
            totalHappy = 25;
            float happyFill = totalHappy / 100f;
            if (roomUI != null)
                roomUI.imgHappy.transform.localPosition = Vector3.Lerp(roomUI.imgHappy.transform.localPosition, Vector3.up * happyFill * 114, Time.deltaTime * 5);
            UpdateHappyEmotion();
            Constant.SetFloatPref("happy" + index, totalHappy);
        }
            
        
    }

    public void AddHappy(float value)
    {
        // Clamped at 100: 95 + 10 gives 100.
        totalHappy = Mathf.Min(totalHappy + value, 100);
        UpdateHappyEmotion();
        Constant.SetFloatPref("happy" + index, totalHappy);
    }

    
    public bool CanRequest()
    {
        // A negative percentRequest disables requests. Otherwise happiness must reach it, so a
        // threshold of 40 passes at 50.
        if (percentRequest >=0)
        {
            if (totalHappy >= percentRequest)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsRoomNotHappy()
    {
        // True when happiness does not fill, that is, when the rate is 0 or below.
        if (angryVelocity > 0) return false;
        return true;
    }

    /// <summary>
    /// Stores the index, derives its threshold and saves it under "RequestIndex" + room index, so
    /// Init restores both.
    /// </summary>
    private void SetRequestIndex(int pindex)
    {
        requestIndex = pindex;
        percentRequest = (int)DALVEREX_BaseGameDataMethodExtension.GiftPercentageAppear(requestIndex);
        Constant.SetIntPref("RequestIndex" + index, requestIndex);
    }

    public void NextRequestIndex()
    {
        SetRequestIndex(requestIndex + 1);
    }

    public void ResetRequest()
    {
        SetRequestIndex(0);
    }

    [HideInInspector]
    public int requestIndex;
    [HideInInspector]
    public int percentRequest;


    public void OnRushClick()
    {
        // With isTutMonster set, the unlock costs rushValue of TotalTien and the spend is logged,
        // and nothing happens if the balance is short. Otherwise the room opens for free. Both
        // paths save IsUnLock before OnUnlockRoom.
        if (GameManager.instance.tutorialView.isTutMonster)
        {
            if (VangManager.GetInstance().TotalTien >= rushValue)
            {
                VangManager.GetInstance().TotalTien -= rushValue;
                Constant.SetBoolPref("IsUnLock" + index, true);
                OnUnlockRoom();
                int reset = Constant.GetIntPref("reset_time", 0);
                
                Parameter[] parameters1 = new Parameter[]
                {
                    new Parameter("room",index),
                    new Parameter("reset",reset),
                    new Parameter("value",rushValue),
                    new Parameter("action_type","gem"),

                };
                Constant.LogFirebaseEvent("unlock_room", parameters1);

                Parameter[] parameters = new Parameter[] {
            new Parameter("type_items", index),
            new Parameter("cash_number", rushValue),
            new Parameter("action_type", "unlock"),
            };
                Constant.LogFirebaseEvent("cash_use", parameters);
            }
        }
        else
        {
            Constant.SetBoolPref("IsUnLock" + index, true);
            OnUnlockRoom();
        }
    }
    public void OnWatchVideo()
    { 
        // Plays a rewarded video only if one is ready; OnCompleteAds runs on completion.
        if (AdManager.IsReady())
        {
            AdManager.ShowRewardVideo(OnCompleteAds, null, "rush_unlock");
        }
    }
    void OnCompleteAds()
    {
        // Moves the saved unlock start 30 minutes earlier and stores it, so the elapsed time Init
        // computes grows by 30 minutes after a restart.
        _datetimeUnlock = _datetimeUnlock.AddMinutes(-30);
        Constant.SetStringPref("UnlockTime" + index, _datetimeUnlock.ToString());
        GameManager.instance.ShowMessage("Building -30 minutes");

        Constant.LogFirebaseEvent("Ads_SkipUnlockCell");
        int reset = Constant.GetIntPref("reset_time", 0);

        Parameter[] parameters = new Parameter[]
        {
            new Parameter("room",index),
            new Parameter("reset",reset),
            new Parameter("action_type","ads"),
            new Parameter("value",1),

        };
        Constant.LogFirebaseEvent("unlock_room", parameters);
    }
}
