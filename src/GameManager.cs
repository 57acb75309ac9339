/*
 * Runs the main mine screen as a scene-wide singleton. Awake loads the purchase flags, the current
 * mine index, the event day and the upgrade step from PlayerPrefs, builds the mine's art from a
 * Resources prefab and restores the monster-event timer. A once-per-second coroutine counts down
 * to that timer and marks the event as startable. StartMonsterEvent creates a MonsterEvent that
 * Update ticks each frame until EndEvent (lost) or NextDay (won) clears it. Offline earnings are
 * recalculated on Start and on resume. Most saved keys end with the current mine index, so
 * CurrentMineIndex must be set before any load or save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using Facebook.Unity;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.U2D;

/// <summary>
/// Also keeps the currency labels in sync, queues floating texts, tracks open popups for the Escape
/// key and swaps the bottom-tab views behind a fade.
/// </summary>
public class GameManager : MonoBehaviour
{
    public SpriteAtlas flagAtlas;
    /// <summary>
    /// Assigned in Awake, so it is null for any code that runs before this component wakes.
    /// </summary>
    public static GameManager instance = null;
    /// <summary>
    /// Read from the "_quality" pref. When false, ShowText, ShowTextDamage, OnShowText and the tap
    /// effects return at once; ShowMessage and the queued upgrade texts still appear.
    /// </summary>
    public static bool HightQuality;

    /// <summary>
    /// Each pack flag defaults to false and is reloaded from its own boolean pref in Awake.
    /// </summary>
    [HideInInspector] public bool isDogPack = false;
    [HideInInspector] public bool isStartPack = false;
    [HideInInspector] public bool isAdvancePack = false;
    [HideInInspector] public bool isAutoPack = false;
    [HideInInspector] public bool isSantaPack = false;
    [HideInInspector] public bool isGirlPack1 = false;
    [HideInInspector] public bool isGirlPack2 = false;
    [HideInInspector] public bool isGirlPack3 = false;


    [HideInInspector] public int gunPackLevel = 1;
    /// <summary>
    /// Both multipliers are replaced in Awake with the current upgrade values of the VALUE_ONLINE
    /// and VALUE_OFFLINE skills.
    /// </summary>
    [HideInInspector] public float valueOnline = 1f;
    [HideInInspector] public float valueOffline = 1f;

    /// <summary>
    /// Static, so UpdateVangPerSecond and the pref key suffixes can read it without an instance; it
    /// is written only through CurrentMineIndex.
    /// </summary>
    private static int currentMineIndex;
    /// <summary>
    /// Start, the offline calculations and MoveToMonsterFight use only element 0, which is
    /// re-initialised with the current mine index. NextMine and PreviousMine use the array length
    /// as the wrap-around bound.
    /// </summary>
    public RoomManager[] listMine;
    /// <summary>
    /// ActiveMine shows the entry at CurrentMineIndex and parks the rest off screen; the MINE tab
    /// always restores entry 0.
    /// </summary>
    public GameObject[] listMineView;
    public BottomButton[] listButtonView;
    public SpriteAtlas gameAtlas;

    public GameObject coinIcon;
    public GameObject cashIcon;

    public Text textTotalTien;
    public Text textTotalVang;
    public Text textUpgradeType;
    public Text textDay;
    public Text textCountDown;
    /// <summary>
    /// Refreshed on every countdown tick; true once fewer than 30 seconds remain or the time has
    /// passed.
    /// </summary>
    public bool eventComming;
    public TutorialView tutorialView;
    public GameObject monsterView;
    public WorldMap mapView;
    public PopupManager popupManager;
    public PopupChoseManager popupChoseManager;
    public PopupShop popupShop;
    public PopupConfirm popupConfirm;
    public PopupManagerDetail popupManagerDetail;
    public PopupPurchaseComplete popupPurchaseComplete;
    public PopupOffline popupOffline;
    public PopupTrial popupTrial;
    public Transform textView, requestView;
    public PopupChestInfo chestInfo;
    public PopupOpenChest popupChestOpen;
    public PopupLose popupLose;
    public PopupWin popupWin;
    public PopupRate popupRate;
    public PopupMonster popupMonster;
    public PopupUpdate popupUpdate;
    public PopupMission popupMission;
    /// <summary>
    /// These static events outlive any one instance. This class subscribes its own _OnUnlockRoom to
    /// OnUnlockRoom in OnEnable and removes it again in OnDisable and OnDestroy.
    /// </summary>
    public static Action<ManagerData> OnChangeManager;
    public static Action<int> OnRemoveManager, OnUnlockRoom;
    public static Action OnChangUpgradeType;
    public static Action OnUpdateRoomValue;
    public static Action OnPopupChange;
    public static Action OnBoostGunChange;
    public static Action OnChangeDay;
    public static Action OnResetMine;
    public static Action<string, double> OnActionTrigger;
    public static Action<Constant.SKILL_TYPE> OnUpgradeResetSkill;

    public Animator blackEffect;
    public ResetView resetView;

    public Sprite[] emotions;
    public Sprite[] buttonGray;
    public Sprite[] iconSkill;
    /// <summary>
    /// Non-null only while a monster fight runs; Update forwards each frame to it, and EndEvent,
    /// NextDay and ResetMine set it back to null.
    /// </summary>
    private MonsterEvent monsterEvent;


    public MonsterEvent MonsterEvent
    {
        get { return monsterEvent; }
    }
    /// <summary>
    /// Handles a lost fight: the rooms are restored, the lose popup shows the unchanged day, and a
    /// fresh countdown for that same day starts if events are unlocked.
    /// </summary>
    public void EndEvent(RoomManager mine)
    {
        monsterEvent = null;
        SoundManager.StopSound("monster_warning");
        StartCoroutine(OnEndEvent(mine));

        popupLose.Init(Day);
        if (CanActiveEvent)
        {
            eventTime = System.DateTime.Now.AddSeconds(Constant.GetEventTime(Day));
            SaveEventTime();
            EventCoundownProcess();
        }
    }

    /// <summary>
    /// A time of -1 means "use Constant.GetEventTime(Day)". Events are force-unlocked, and the
    /// countdown restarts from now with the new target saved.
    /// </summary>
    public void ManualActiveEvent(int time = -1)
    {
        if (time == -1)
            time = Constant.GetEventTime(Day);
        CanActiveEvent = true;
        if (CanActiveEvent)
        {
            eventTime = System.DateTime.Now.AddSeconds(time);
            SaveEventTime();
            EventCoundownProcess();
        }
    }

    /// <summary>
    /// Handles a won fight. popupWin is initialised before the increment, so it shows the day just
    /// cleared. The Day setter then fires OnChangeDay, and SaveEventTime stores the new day next to
    /// the current eventTime.
    /// </summary>
    public void NextDay(RoomManager mine)
    {
        monsterEvent = null;
        SoundManager.StopSound("monster_warning");
        StartCoroutine(OnEndEvent(mine));
        popupWin.Init(Day);
        Day++;
        textDay.text = "Day " + Day;
        SaveEventTime();
    }

    /// <summary>
    /// Swaps back to background music first, then waits one second before resetting the rooms. FAIL
    /// rooms become STOP, FIGHT rooms become NORMAL, and every other state is left as is.
    /// </summary>
    IEnumerator OnEndEvent(RoomManager mine)
    {
        SoundManager.StopMusic("Battle");
        SoundManager.PlayMusic("Bg");
        yield return new WaitForSeconds(1f);
        for (int j = 0; j < mine.listRoom.Count; j++)
        {
            RoomController room = mine.listRoom[j];
            room.RoomNormal();
            if (room.State == RoomController.ROOM_STATE.FAIL)
                room.State = RoomController.ROOM_STATE.STOP;
            else if (room.State == RoomController.ROOM_STATE.FIGHT)
                room.State = RoomController.ROOM_STATE.NORMAL;
        }
    }
    /// <summary>
    /// Skipped while the recruitment tutorial runs; otherwise the manager tutorial opens after a
    /// two-second delay.
    /// </summary>
    public void StartManagerTut()
    {
        if (!tutorialView.isTutRecuitment)
            StartCoroutine(ManagerTut());
    }

    IEnumerator ManagerTut()
    {
        yield return new WaitForSeconds(2f);
        tutorialView.StartTutManager();
    }
    /// <summary>
    /// Steps X1 to X10 to X50 to MAX and back to X1. From MAX the cast gives 4, which is greater
    /// than MAX, so the value wraps to X1. The choice is saved to "UpgradeType" and announced
    /// through OnChangUpgradeType.
    /// </summary>
    public void OnChangeUpgradeTypeClick()
    {
        upgradeType = (UPGRADE_TYPE) ((int) upgradeType + 1);
        if (UpgradeType > UPGRADE_TYPE.MAX)
            upgradeType = UPGRADE_TYPE.X1;
        textUpgradeType.text = UpgradeType.ToString();
        if (OnChangUpgradeType != null)
            OnChangUpgradeType();
        Constant.SetIntPref("UpgradeType", (int) UpgradeType);
        SoundManager.PlaySound("click");
    }

    private void Update()
    {
        if (monsterEvent != null)
            monsterEvent.DoUpdate();
        // Releases at most one queued upgrade text per 0.3 seconds. Three texts queued in the same
        // frame appear roughly 0, 0.3 and 0.6 seconds apart, oldest first.
        if (messageDelay > 0)
            messageDelay -= Time.deltaTime;
        else if (listMess != null && listMess.Count > 0)
        {
            Transform newText = MyPool.SpawnObj("UI", "TextDisplay", textView);
            newText.position = listMess[0].pos;
            newText.GetComponent<TextDamage>().InitUpgrade(listMess[0].mess, new Color32(255, 216, 70, 255));
            listMess.RemoveAt(0);
            messageDelay = 0.3f;
        }

        // Escape closes the most recently registered popup, the last list entry. With no popup
        // open, it asks for confirmation before quitting.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (currentPopup.Count > 0)
            {
                currentPopup[currentPopup.Count - 1].SetActive(false);
                currentPopup.RemoveAt(currentPopup.Count-1);
                if (OnPopupChange != null)
                    OnPopupChange();
            }
            else
            {
                popupConfirm.Init("Quit the game?", "Are you sure you want to quit?", () =>
                {
                    Application.Quit();
                } );
            }
        }

        // While the primary button is held, this prints the name of the collider under the
        // pointer.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit = new RaycastHit();
        if (Input.GetMouseButton(0) && Physics.Raycast(ray, out hit))
        {
            print(hit.collider.name);
        }
    }

    /// <summary>
    /// Closes the popups from the oldest entry forward and fires OnPopupChange once per popup
    /// removed.
    /// </summary>
    public void ClearAllPopups()
    {
        while (currentPopup.Count > 0)
        {
                currentPopup[0].SetActive(false);
                currentPopup.RemoveAt(0);
                if (OnPopupChange != null)
                    OnPopupChange();
        }
    }

    /// <summary>
    /// No duplicate check is made; registering the same popup twice leaves two entries, and Escape
    /// then needs two presses.
    /// </summary>
    public void SetPopup(GameObject obj)
    {
        currentPopup.Add(obj);
        if (OnPopupChange != null)
            OnPopupChange();
    }

    /// <summary>
    /// Removes the first matching entry, then prunes every entry no longer active in the hierarchy.
    /// OnPopupChange fires even when nothing was found.
    /// </summary>
    public void RemovePopup(GameObject obj)
    {
        if (currentPopup.Contains(obj))
            currentPopup.Remove(obj);
        for (int i = currentPopup.Count - 1; i >= 0; i--)
        {
            if (!currentPopup[i].activeInHierarchy)
                currentPopup.RemoveAt(i);
        }
        if (OnPopupChange != null)
            OnPopupChange();
    }

    public UPGRADE_TYPE UpgradeType
    {
        get { return upgradeType; }
    }

    /// <summary>
    /// The setter acts only on a real change. A false written while already false does not touch
    /// monsterView, which keeps its scene state.
    /// </summary>
    public bool CanActiveEvent
    {
        get
        {
            return canActiveEvent;
        }
        set
        {
            if (value != canActiveEvent)
            {
                canActiveEvent = value;
                monsterView.SetActive(canActiveEvent);

            }
        }
    }

    /// <summary>
    /// Writes and saves the "mine_index" pref only when the value changes; in Awake, reading 0
    /// while it is already 0 writes nothing.
    /// </summary>
    public static int CurrentMineIndex
    {
        get { return currentMineIndex; }
        set
        {
            if (currentMineIndex != value)
            {
                currentMineIndex = value;
                Constant.SetIntPref("mine_index", currentMineIndex);

                PlayerPrefs.Save();
            }
        }
    }
    /// <summary>
    /// OnChangeDay fires on every assignment, even when the value is unchanged.
    /// </summary>
    public int Day
    {
        get { return day; }
        set
        {
            day = value;
            if (OnChangeDay != null)
                OnChangeDay();
        }
    }

    private int day = 1;
    [System.NonSerialized] public int roomIDAssign = -1;

    /// <summary>
    /// Stops the coroutine stored in eventCountdown before starting a new countdown chain and
    /// storing its handle.
    /// </summary>
    void EventCoundownProcess()
    {
        testcount++;
        if (eventCountdown != null)
        {
            StopCoroutine(eventCountdown);
            eventCountdown = null;
        }

        eventCountdown = StartCoroutine(EventCountDown());
    }

    /// <summary>
    /// Moves the target 30 minutes earlier; the running countdown shows it on its next tick. It is
    /// not saved here.
    /// </summary>
    public void SkipTime()
    {
        eventTime = eventTime.AddMinutes(-30);
    }

    /// <summary>
    /// Sets the target to now and lets the event start immediately, then saves the timer.
    /// </summary>
    public void FightNow()
    {
        eventTime = System.DateTime.Now;
        canStartEvent = true;
        SaveEventTime();
    }

    /// <summary>
    /// Set by each countdown tick to the whole minutes remaining, with a floor of 1.
    /// </summary>
    public int GetSkipEventCash()
    {
        return skipEventCash;
    }
    /// <summary>
    /// One tick: computes the time left, updates the label and skip cost, then either finishes or
    /// schedules the next tick as a new coroutine. Example: 1 h 5 m 7 s left gives minutes = 65,
    /// the label "65:07" and a skip cost of 65. With 20 s left the minutes are 0, the cost is 1 and
    /// eventComming is true. The Days component of the span is not counted.
    /// </summary>
    IEnumerator EventCountDown()
    {
        TimeSpan ts = eventTime - System.DateTime.Now;
        eventComming = ts.TotalSeconds < 30;
        int minutes = ts.Hours * 60 + ts.Minutes;
        skipEventCash = Mathf.Max(minutes, 1);
        textCountDown.text = minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
        if (monsterView.activeInHierarchy)
        {
            monsterView.GetComponent<Animator>().Play("normal");
        }

        // When the time is up during the manager tutorial, it keeps polling every second without
        // enabling the start. Otherwise the monster icon plays "active", canStartEvent is set and
        // the chain ends.
        if (ts.TotalSeconds <= 0)
        {
            textCountDown.text = "Ready";
            if (tutorialView.IsTutManager())
            {
                yield return new WaitForSeconds(1);
                StartCoroutine(EventCountDown());
            }
            else
            {
                monsterView.GetComponent<Animator>().Play("active");
                textCountDown.text = "Ready";
                canStartEvent = true;
            }
        }
        else
        {
            yield return new WaitForSeconds(1);
            StartCoroutine(EventCountDown());
        }
    }

    /// <summary>
    /// The target is saved only 10 seconds ahead. A restart during the fight therefore falls inside
    /// LoadEventTime's 30-second window and finds the event already due.
    /// </summary>
    public void StartMonsterEvent()
    {
        ActiveEvent();
        eventTime = System.DateTime.Now.AddSeconds(10);
        SaveEventTime();
        canStartEvent = false;
    }

    /// <summary>
    /// Requires a running MonsterEvent; it scrolls mine 0 to that event's room.
    /// </summary>
    public void MoveToMonsterFight()
    {
        int line = MonsterEvent.roomID;
        listMine[0].MoveToRoomIndex(line);
    }

    /// <summary>
    /// During a fight this jumps to it; otherwise it opens a reward preview for the current day.
    /// </summary>
    public void OnMonsterClick()
    {
        if (MonsterEvent != null)
        {
            MoveToMonsterFight();
        }
        else
        {
            List<KeyValuePair<ManagerData.TYPE, int>> listManagerReward = new List<KeyValuePair<ManagerData.TYPE, int>>();
            listManagerReward.Clear();
            double dayEventBonusCoinValue = DALVEREX_FormulaSystem.DayEventBonusCoinValue(this.Day, this.GetCurrentMineIncome(), GameManager.currentMineIndex);
            int dayEventBonusGem = Constant.GetIntPref("MaxDay", 0);
            int dayEventBonusGemValue = 0;
            bool dayEventBonusGuardianValue = false;
            
            // The first clear applies when the saved "MaxDay" is below Day. It then uses the
            // first-clear gem value and fills listManagerReward with guardian rewards; the
            // guardian flag is true if any were added. "MaxDay" is not written here.
            if (dayEventBonusGem < this.Day)
            {
                dayEventBonusGemValue = DALVEREX_FormulaSystem.DayEventBonusGemFirstClear(this.Day);
                DALVEREX_BaseGameDataMethodExtension.DayEventGuardianReward(this.Day, listManagerReward);
                dayEventBonusGuardianValue = listManagerReward.Count > 0;
            }
            else
                dayEventBonusGemValue = DALVEREX_FormulaSystem.DayEventBonusGemFrequentClear(this.Day);
            
            int dayEventBonusExp = DALVEREX_FormulaSystem.DayEventBonusExpValue(this.Day, GameManager.currentMineIndex);
            this.popupMonster.Active(dayEventBonusCoinValue, dayEventBonusGemValue, dayEventBonusGuardianValue, dayEventBonusExp);
        }
    }
    /// <summary>
    /// The order matters here: the mine index must be known before the prefab load and the
    /// "EventTime"/"EventDay" keys are read. currentPopup is created before any SetPopup can run.
    /// LoadEventTime runs before Day is read, so a fresh time computed there uses the field's
    /// current day value.
    /// </summary>
    private void Awake()
    {
        instance = this;
        HightQuality = Constant.GetBoolPref("_quality", true);
        isDogPack =Constant.GetBoolPref("dog_pack", false);
        isStartPack =Constant.GetBoolPref("start_pack", false);
        isAdvancePack =Constant.GetBoolPref("advance_pack", false);
        isGirlPack1 = Constant.GetBoolPref("girl_pack1", false);
        isGirlPack2 = Constant.GetBoolPref("girl_pack2", false);
        isGirlPack3 = Constant.GetBoolPref("girl_pack3", false);
        isAutoPack =Constant.GetBoolPref("auto_pack", false);
        isSantaPack =Constant.GetBoolPref("santa", false);
        gunPackLevel = Constant.GetIntPref("gun_pack_level", 1);

        CurrentMineIndex = Constant.GetIntPref("mine_index", 0);
        // Loads the prefab named "PoolMine" plus the index; its MineAsset component supplies the
        // mine and tree sprites.
        GameObject mine = Instantiate(Resources.Load("PoolMine" + CurrentMineIndex)) as GameObject;
        MineAsset assets = mine.GetComponent<MineAsset>();

        imgMine.sprite = assets.imgMine;
        imgMine.SetNativeSize();
        bgTree.sprite = assets.imgTree;
        bgTree.SetNativeSize();
        currentPopup = new List<GameObject>();
        LoadEventTime();
        textTotalVang.text = Constant.ToDoubleString(VangManager.GetInstance().GetVang());
        textTotalTien.text = VangManager.GetInstance().TotalTien.ToString("N0");
        upgradeType = (UPGRADE_TYPE) Constant.GetIntPref("UpgradeType", 0);
        Day = Constant.GetIntPref("EventDay" + currentMineIndex, 1);
        textDay.text = "Day " + Day;
        textUpgradeType.text = UpgradeType.ToString();
        // Events unlock once the room three past the mine's START_ROOM entry is in a state beyond
        // CLOSE; _OnUnlockRoom uses the same threshold.
        int state = RoomController.GetRoomState(3 + Constant.START_ROOM[currentMineIndex]);
        CanActiveEvent = state > (int)RoomController.ROOM_STATE.CLOSE;
        if (CanActiveEvent)
            EventCoundownProcess();
        currentView = listMineView[0].gameObject;
        SoundManager.PlayMusic("Bg");
        valueOnline = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.VALUE_ONLINE);
        valueOffline = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.VALUE_OFFLINE);
        listRequest = new List<PrisonerRequest>();
        Parameter[] param = new Parameter[2];
        param[0] = new Parameter("screen", "mine");
        // first_seasion is 1 while Splash.session is below 2, and 0 after that.
        param[1] = new Parameter("first_seasion", Splash.session < 2 ? 1 : 0);
        Constant.LogFirebaseEvent("seasion_action", param);
    }

    /// <summary>
    /// Mine 0 is initialised before the offline calculation, which initialises it again itself; the
    /// daily reward popup runs after that.
    /// </summary>
    private void Start()
    {
        listMine[0].Init(CurrentMineIndex);
        CacurlateOfflineTime();
        popupDailyReward.Init();
    }

    /// <summary>
    /// Repeated calls replay the music and the animation but create the MonsterEvent, with its
    /// warning sound, only once.
    /// </summary>
    private void ActiveEvent()
    {
        SoundManager.StopMusic("Bg");
        SoundManager.PlayMusic("Battle");
        textCountDown.text = "Active";
        monsterView.GetComponent<Animator>().Play("active");
        if (monsterEvent == null)
        {
            monsterEvent = new MonsterEvent();
            monsterEvent.Init(0, Day);
            SoundManager.PlaySound("monster_warning");
        }
    }
    /// <summary>
    /// Only the first unlock of a room at or past the threshold counts. Lower room ids, or calls
    /// made once events are already enabled, change nothing. The target is computed and saved twice
    /// with the same formula around the countdown start.
    /// </summary>
    void _OnUnlockRoom(int id)
    {
        if (CanActiveEvent == false && id >= 3 + Constant.START_ROOM[CurrentMineIndex])
        {
            
            NewEventTime();
            CanActiveEvent = true;
            EventCoundownProcess();
            eventTime = System.DateTime.Now.AddSeconds(Constant.GetEventTime(Day));
            SaveEventTime();
        }
    }

    /// <summary>
    /// Does nothing while isLoading is set. The time is stored with DateTime's default string
    /// format, which LoadEventTime parses back with Convert.ToDateTime; both use the current
    /// culture.
    /// </summary>
    void SaveEventTime()
    {
        if (isLoading)
            return;
        Constant.SetIntPref("EventDay" + currentMineIndex, Day);
        Constant.SetStringPref("EventTime" + currentMineIndex, eventTime.ToString());
    }

    /// <summary>
    /// With nothing saved, a fresh target is computed. A saved target is clamped to at most two
    /// hours ahead, so one three hours away becomes now plus two hours and is re-saved. A target in
    /// the past or within 30 seconds snaps to now, so the first tick shows "Ready".
    /// </summary>
    void LoadEventTime()
    {
        string result = Constant.GetStringPref("EventTime" + currentMineIndex, string.Empty);
        if (result.Equals(string.Empty))
        {
            NewEventTime();
        }
        else
        {
            eventTime = Convert.ToDateTime(result);
            if ((eventTime - DateTime.Now).TotalHours > 2)
            {
                eventTime = DateTime.Now.AddHours(2);
                SaveEventTime();
            }
            int eventTimeIndex = DateTime.Compare(eventTime, System.DateTime.Now.AddSeconds(30));

            if (eventTimeIndex <= 0)
            {
                eventTime = System.DateTime.Now;
            }
        }
    }

    /// <summary>
    /// Schedules the next event from now using the delay for the current day, and persists it.
    /// </summary>
    void NewEventTime()
    {
        eventTime = System.DateTime.Now.AddSeconds(Constant.GetEventTime(Day));
        SaveEventTime();
    }
    /// <summary>
    /// OnDisable and OnDestroy both remove these handlers; removing a handler that is not attached
    /// leaves a C# delegate unchanged.
    /// </summary>
    void OnEnable()
    {
        VangManager.OnVangChanged += OnVangChanged;
        VangManager.OnTienChanged += OnTienChanged;
        OnUnlockRoom += _OnUnlockRoom;
    }

    /// <summary>
    /// Coin label, formatted with thousands separators.
    /// </summary>
    private void OnTienChanged()
    {
        textTotalTien.text = VangManager.GetInstance().TotalTien.ToString("N0");
    }

    private void OnVangChanged()
    {
        textTotalVang.text = Constant.ToDoubleString(VangManager.GetInstance().GetVang());
    }

    void OnDisable()
    {
        VangManager.OnVangChanged -= OnVangChanged;
        VangManager.OnTienChanged -= OnTienChanged;
        OnUnlockRoom -= _OnUnlockRoom;
    }

    void OnDestroy()
    {
        VangManager.OnVangChanged -= OnVangChanged;
        VangManager.OnTienChanged -= OnTienChanged;
        OnUnlockRoom -= _OnUnlockRoom;
    }
    /// <summary>
    /// Converts the screen point to a world point at depth 8.7 from the camera, then forces z to
    /// -1.3 before spawning the text.
    /// </summary>
    public void OnShowText(string message, Vector3 mousePosition, Color clr)
    {
        if (!HightQuality)
            return;
        mousePosition.z = 8.7f;
        var pos = Camera.main.ScreenToWorldPoint(mousePosition);
        pos.z = -1.3f;
        ShowText(message, pos, clr);
    }

    /// <summary>
    /// Uses a pooled "TextDisplay" object with a lifetime argument of 1.
    /// </summary>
    public void ShowText(string message, Vector3 canvasPosition, Color clr)
    {
        if (!HightQuality)
            return;
        Transform newText = MyPool.SpawnObj("UI", "TextDisplay", textView);
        newText.position = canvasPosition;
        newText.GetComponent<TextDamage>().Init(message, clr, 1f);
    }

    /// <summary>
    /// Uses the separate "TextDisplay1" pool and TextDamage1, with a shorter argument of 0.2.
    /// </summary>
    public void ShowTextDamage(string message, Vector3 canvasPosition, Color clr)
    {
        if (!HightQuality)
            return;
        Transform newText = MyPool.SpawnObj("UI", "TextDisplay1", textView);
        newText.position = canvasPosition;
        newText.GetComponent<TextDamage1>().Init(message, clr, 0.2f);
    }

    /// <summary>
    /// Only queues the text; Update spawns it later in a fixed yellow. The queue list is created on
    /// first use, and the queue is not gated by HightQuality.
    /// </summary>
    public void ShowTextUpgrade(string message, Vector3 canvasPosition, Color clr)
    {
        if (listMess == null)
            listMess =new List<MessageGame>();
        listMess.Add(new MessageGame(message, canvasPosition));
    }

    /// <summary>
    /// Always shown, at textView's local origin, in white.
    /// </summary>
    public void ShowMessage(string message)
    {
        Transform newText = MyPool.SpawnObj("UI", "TextDisplay", textView);
        newText.localPosition = Vector3.zero;
        newText.GetComponent<TextDamage>().Init(message, Color.white, 1f);
    }

    /// <summary>
    /// Pointer variant: the screen position is mapped to world space the same way as in OnShowText.
    /// </summary>
    public void AddTapEffect()
    {
        if (!HightQuality)
            return;
        var pos = Input.mousePosition;
        pos.z = 8.7f;
        var worldPos = Camera.main.ScreenToWorldPoint(pos);
        worldPos.z = -1.3f;
        AddTapEffect(worldPos);
    }
    
     public void AddTapEffect(Vector3 pos)
    {
        if (!HightQuality)
            return;
        MyPool.SpawnObj("GamePool","TapEffect", pos, Quaternion.identity);
    }

     /// <summary>
     /// Same as AddTapEffect but spawns the "WebEffect" pool object.
     /// </summary>
     public void AddTapEffect1(Vector3 pos)
     {
         if (!HightQuality)
             return;
         MyPool.SpawnObj("GamePool", "WebEffect", pos, Quaternion.identity);
     }


     public void AddTapEffect1()
     {
         if (!HightQuality)
             return;
         var pos = Input.mousePosition;
         pos.z = 8.7f;
         var worldPos = Camera.main.ScreenToWorldPoint(pos);
         worldPos.z = -1.3f;
         AddTapEffect1(worldPos);
     }


    /// <summary>
    /// Ends any fight and disables events, then stops every coroutine on this component, including
    /// the countdown and any tab fade. Each mine is reset and its value cleared. Managers assigned
    /// to the 16 rooms from START_ROOM onward are unassigned, with their old room kept in
    /// lastRoomIndex. Gold is reset and open prisoner requests are deactivated.
    /// </summary>
    public void ResetMine()
    {
        CanActiveEvent = false;
		if (monsterEvent != null)
		{
			monsterEvent.EndFight ();
			monsterEvent = null;
		}
        gameView.transform.localPosition = new Vector3(gameView.transform.localPosition.x, 0, 0);
        StopAllCoroutines();
        for (int i = 0; i < listMine.Length; i++)
            listMine[i]._Reset();
        RoomManager.ResetValue(CurrentMineIndex);
        var managers = GameData.GetInstance().listManagerData.listManager;
        for (int j = 0; j < managers.Count; j++)
        {
            if (managers[j].roomIndex >= Constant.START_ROOM[CurrentMineIndex] &&
                managers[j].roomIndex < Constant.START_ROOM[CurrentMineIndex] + 16)
            {
                managers[j].lastRoomIndex = managers[j].roomIndex;
                managers[j].roomIndex = -1;
            }
        }
        GameData.GetInstance().SaveManager();
        VangManager.GetInstance().ResetVang();
        // The list runs back to front, and each entry is removed before Deactive, so the loop
        // keeps working even if Deactive touches listRequest.
        for (int i = listRequest.Count - 1; i >= 0; i--)
        {
            PrisonerRequest request = listRequest[i];
            listRequest.RemoveAt(i);
            request.Deactive();
        }
        int resetTime = Constant.GetIntPref("reset_time", 0);

        resetTime++;
        Constant.SetIntPref("reset_time", resetTime);

        Parameter[] param = new Parameter[3];
        param[0] = new Parameter("reset_time", resetTime);
        param[1] = new Parameter("day", Day);
        param[2] = new Parameter("action_type", "reset");
        Constant.LogFirebaseEvent("reset", param);

        // Adds the day reached before the reset to the running total. For example, resetting on
        // day 7 with 10 saved adds up to 17.
        int totalDay = Constant.GetIntPref("TotalDay", 0);
        totalDay += Day;
        Constant.SetIntPref("TotalDay", totalDay);
        Constant.LogUserProperty("total_day_reset", totalDay.ToString());
        Constant.LogUserProperty("reset_time", resetTime.ToString());

        Day = 1;
        textDay.text = "Day " + Day;
        SaveEventTime();

        if (OnResetMine != null)
            OnResetMine();

        // The reset tutorial starts only on the very first reset.
        if (resetTime == 1)
            tutorialView.StartTutReset();
        Mission.ResetMine(currentMineIndex);
    }

    /// <summary>
    /// The reward comes from the total prisoner count, and the view shows it with the day being
    /// left.
    /// </summary>
    public void OnResetMineInit()
    {
        int totalPrisoner = Constant.GetTotalPrison();
        int rewardValue = Constant.GetResetRewardValue(totalPrisoner);
        resetView.Init(rewardValue, totalPrisoner, Day);
    }
    /// <summary>
    /// On pause, the offline start time is saved and every pending notification is replaced. The
    /// offline-coin reminder fires after the TIME_OFFLINE skill's hours times 3600 seconds. On
    /// resume, offline earnings are recalculated.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            timeStartOffline = System.DateTime.Now;
            SaveOfflineTime();
            var offlineTime = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.TIME_OFFLINE);
            int time = (int) (offlineTime * 3600);
            NotificationControl.GetInstance().CancelNoti();
            string reward = Constant.ToDoubleString(instance.GetCurrentMaxOfflineCoin());
            NotificationControl.GetInstance().SendNoti("Take more coins", "Tap to collect " + reward + " coins!", time, "offline_coin", Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Coin);
            NotificationControl.GetInstance().SendNoti("Hey Boss!", "Your prison need your control!", 172800, "day_2", Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Heart);
            NotificationControl.GetInstance().SendNoti("Hey Boss!", "Your prisoner are out of control! Come back and play!", 259200, "day_3", Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Heart);
            NotificationControl.GetInstance().SendNoti("Long time no see!", "Your prison need your control!", 345600, "day_4", Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Heart);
            NotificationControl.GetInstance().SendNoti("Hey Boss!", "Your prisoner are out of control! Come back and play!", 432000, "day_5", Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Heart);
            NotificationControl.GetInstance().SendNoti("Long time no see!", "Your prison need your control!", 518400, "day_6", Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Heart);
            NotificationControl.GetInstance().SendNoti("Hey Boss!", "Your prisoner are out of control! Come back and play!", 604800, "day_7", Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Heart);
            NotificationControl.GetInstance().SendNoti("Ops!", "Monsters are going to attack your prison! Prepare to fight them.", 3600, "fight_monster", Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Skull);
            NotificationControl.GetInstance().SendNoti("Recruitment Report!", "Three recruits are waiting for you! Comeback and get them!", 32400, "recruitment", Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Heart);
            // The daily reward reminder uses the span to the next day from TimeController when
            // online, and a fixed delay otherwise.
            if (TimeController.GetInstance().hasInternet)
            {
                TimeSpan remainTime = TimeController.GetInstance().GetNextDayTime();
                NotificationControl.GetInstance().SendNoti("Daily Reward", "Your daily gift avaiable, get it now!", (int)remainTime.TotalSeconds, "daily_reward", Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Diamond);
            }
            else
            {
                NotificationControl.GetInstance().SendNoti("Daily Reward", "Your daily gift avaiable, get it now!", 86400, "daily_reward", Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Diamond);
            }
            // For each of the four barrier slots with status 1 and a saved time, the reminder
            // delay is that stored time minus now.
            for (int i = 0; i < 4; i++)
            {
                int status = Constant.GetIntPref("barrier_status" + i + "_" + currentMineIndex, 0);
                if (status == 1)
                {
                    
                    string startTime = Constant.GetStringPref("timeStartBarrier" + i + "_" + currentMineIndex,
                        string.Empty);
                    if (startTime != string.Empty)
                    {
                        DateTime dt = System.Convert.ToDateTime(startTime);
                        TimeSpan remainTime = dt - System.DateTime.Now;
                        NotificationControl.GetInstance().SendNoti("Barrier Removed", "The obstacle is now removed, comeback and dig deeper into the mine!",
                            (int)remainTime.TotalSeconds, "remove_barrier", Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Diamond);
                    }
                }
            }
        }
        else
        {
            CacurlateOfflineTime();
        }
    }

    /// <summary>
    /// Sums the saved per-second income strings of every slot from 0 to 3 except the current mine.
    /// A missing key counts as "0".
    /// </summary>
    public static double UpdateVangPerSecond()
    {
        double total = 0;
        for (int i = 0; i < 4; i++)
        {
            if (i != currentMineIndex)
            {
                string s = Constant.GetStringPref("vang_per_s" + i, "0");
                total += Convert.ToDouble(s);
            }
        }
        return total;
    }

    /// <summary>
    /// Same sum, including the current mine.
    /// </summary>
    public double GetCurrentIncome()
    {
        double total = 0;
        for (int i = 0; i < 4; i++)
        {
            string s = Constant.GetStringPref("vang_per_s" + i, "0");
            total += Convert.ToDouble(s);
        }
        return total;
    }
    
    public double GetCurrentMineIncome()
    {
        double total = 0;
        string s = Constant.GetStringPref("vang_per_s" + GameManager.currentMineIndex, "0");
        total += Convert.ToDouble(s);
        return total;
    }

    /// <summary>
    /// Returns the offline rate times the cap in seconds times the boost. Boost_Count 0 gives 1, 1
    /// gives 1.75, and 2 or more gives 2. Example: 10 per second with a two-hour cap (7200 s) and
    /// one boost gives 10 × 7200 × 1.75 = 126000.
    /// </summary>
    public double GetCurrentMaxOfflineCoin()
    {
        double total = 0;
        listMine[0].Init(CurrentMineIndex);
        total += listMine[0].GetVangPerSecondOffline();
        float offlineTime = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.TIME_OFFLINE);
        int sumTime = (int) (offlineTime * 3600);
        float boost = 1f;
        int boostCount = Constant.GetIntPref("Boost_Count", 0);
        if (boostCount == 1)
        {
            boost*= 1.75f;
        }
        else if (boostCount > 1)
        {
            boost*= 2f;
        }
        return total*sumTime*boost;
    }
    /// <summary>
    /// Does nothing unless the offline rate exceeds 1. Elapsed time is capped at the skill limit:
    /// away 3 h with a 2 h cap counts 7200 s. A negative span from a clock set back fails the
    /// 60-second check.
    /// </summary>
    public void CacurlateOfflineTime()
    {
        double vangPerSeconds = 0;
        listMine[0].Init(CurrentMineIndex);
        vangPerSeconds += listMine[0].GetVangPerSecondOffline();
        if (vangPerSeconds > 1)
        {
            timeStartOffline = LoadOfflineTime();
            TimeSpan time = DateTime.Now - timeStartOffline;
            int totalTime = (int) time.TotalSeconds;
            float offlineTime = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.TIME_OFFLINE);
            int sumTime = (int) (offlineTime*3600);
            totalTime = Mathf.Min(totalTime, sumTime);

            // Above 60 s the payout popup shows only after tutorial step 3. The saved start time
            // is reset to now either way, so the same span is not paid twice, and every manager
            // gains offline experience.
            if (totalTime > 60)
            {
                float boost = 1f;
                int boostCount = Constant.GetIntPref("Boost_Count", 0);
                if (boostCount == 1)
                {
                    boost*= 1.75f;
                }
                else if (boostCount > 1)
                {
                    boost*= 2f;
                }
                double result = vangPerSeconds*totalTime*boost;
                if (TutorialView.GetTutorialIndex() > 3)
                {
                    GameManager.instance.popupOffline.Init(totalTime, result, sumTime);
                }
                timeStartOffline = System.DateTime.Now;
                SaveOfflineTime();
                var managers = GameData.GetInstance().listManagerData.listManager;
                for (int i = 0; i < managers.Count; i++)
                {
                    managers[i].GainExpOffline(totalTime);
                }
               GameData.GetInstance().SaveManager();
            }
            // An absence of over 30 minutes fills happiness in every mine.
            if (totalTime > 1800)
            {
                for (int i = 0; i < listMine.Length; i++)
                {
                    listMine[i].AddFullHappy();
                }
            }
        }
    }

    /// <summary>
    /// Stores the quit moment so the next launch can compute the offline gap.
    /// </summary>
    void OnApplicationQuit()
    {
        timeStartOffline = System.DateTime.Now;
        SaveOfflineTime();
    }

    void SaveOfflineTime()
    {
        Constant.SetStringPref("OfflineTime" + CurrentMineIndex, timeStartOffline.ToString());
    }

    /// <summary>
    /// Keyed per mine. A missing value falls back to now, which gives a zero elapsed span.
    /// </summary>
    DateTime LoadOfflineTime()
    {
        
        string result = Constant.GetStringPref("OfflineTime" + CurrentMineIndex, string.Empty);
        if (result == string.Empty)
        {
            timeStartOffline = DateTime.Now;
        }
        else
        {
			timeStartOffline = Convert.ToDateTime(result);
		}
        return timeStartOffline;
    }

    #region Change Scenes

    /// <summary>
    /// Wraps from the last mine back to 0, saves the index through the property, then fades views.
    /// </summary>
    public void NextMine()
    {
        CurrentMineIndex++;
        if (CurrentMineIndex >= listMine.Length)
            CurrentMineIndex = 0;
        StartCoroutine(ActiveMine());
    }

    /// <summary>
    /// The views swap 0.3 s into the fade: the active one sits at y -417.5, and the others move
    /// 2000 units right. The overlay hides 0.6 s later.
    /// </summary>
    IEnumerator ActiveMine()
    {
        blackEffect.gameObject.SetActive(true);
        blackEffect.Play("Play", 0, 0);
        yield return new WaitForSeconds(0.3f);
        for (int i = 0; i < listMineView.Length; i++)
        {
            bool active = i == CurrentMineIndex;
            listMineView[i].SetActive(active);
            if (active)
                listMineView[i].transform.localPosition = new Vector3(0,-417.5f,0);
            else
                listMineView[i].transform.localPosition = Vector3.right*2000;
        }
        yield return new WaitForSeconds(0.6f);
        blackEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same fade timing as ActiveMine. Each tab hides currentView, shows and activates its own
    /// view, and logs a "seasion_action" analytics event.
    /// </summary>
    IEnumerator ChangeScene(BottomButton.TAB tab)
    {
        blackEffect.gameObject.SetActive(true);
        blackEffect.Play("Play", 0, 0);
        yield return new WaitForSeconds(0.3f);
        switch (tab)
        {
            case BottomButton.TAB.CHEST:
                currentView.SetActive(false);
                currentView = popupShop.gameObject;
                currentView.SetActive(true);
                popupShop.Active(0);
                Parameter[] param1 = new Parameter[2];
                param1[0] = new Parameter("screen", "shop");
                param1[1] = new Parameter("first_seasion", Splash.session < 2 ? 1 : 0);
                Constant.LogFirebaseEvent("seasion_action", param1);
                break;
            case BottomButton.TAB.MANAGER:
                currentView.SetActive(false);
                currentView = popupManager.gameObject;
                currentView.SetActive(true);
                popupManager.Active(-1);
                Parameter[] param = new Parameter[2];
                param[0] = new Parameter("screen", "manager");
                param[1] = new Parameter("first_seasion", Splash.session < 2 ? 1 : 0);
                Constant.LogFirebaseEvent("seasion_action", param);
                break;
            case BottomButton.TAB.MAP:
                // Opening the map before the reset tutorial is done, or coming from the reset
                // view, sets WorldMap.isUpgrade first.
                if (!instance.tutorialView.isTutReset)
                {
                    WorldMap.isUpgrade = true;
                    instance.tutorialView.StartTutReset();
                }
                if (currentView == resetView.gameObject)
                {
                    WorldMap.isUpgrade = true;
                }
                currentView.SetActive(false);
                currentView = mapView.gameObject;
                currentView.SetActive(true);
                mapView.Active();
                Parameter[] param2 = new Parameter[2];
                param2[0] = new Parameter("screen", "map");
                param2[1] = new Parameter("first_seasion", Splash.session < 2 ? 1 : 0);
                Constant.LogFirebaseEvent("seasion_action", param2);
                break;
            case BottomButton.TAB.MINE:
                currentView.SetActive(false);
                currentView = listMineView[0].gameObject;
                currentView.SetActive(true);
                Parameter[] param3 = new Parameter[2];
                param3[0] = new Parameter("screen", "mine");
                param3[1] = new Parameter("first_seasion", Splash.session < 2 ? 1 : 0);
                Constant.LogFirebaseEvent("seasion_action", param3);
                // Returning to the mine tab notifies popup listeners.
                OnPopupChange();
                break;
            case BottomButton.TAB.RESET:
                currentView.SetActive(false);
                currentView = resetView.gameObject;
                currentView.SetActive(true);
                resetView.transform.localPosition = Vector3.zero;
                OnResetMineInit();
                Parameter[] param4 = new Parameter[2];
                param4[0] = new Parameter("screen", "reset");
                param4[1] = new Parameter("first_seasion", Splash.session < 2 ? 1 : 0);
                Constant.LogFirebaseEvent("seasion_action", param4);
                break;
        }
        yield return new WaitForSeconds(0.6f);
        blackEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Handle of the running tab transition; OnChangeScene stops it so that rapid taps do not run
    /// two fades at once.
    /// </summary>
    Coroutine changescene;

    public void OnChangeScene(BottomButton.TAB tab)
    {
        if (changescene != null)
            StopCoroutine(changescene);
        changescene = StartCoroutine(ChangeScene(tab));
    }

    /// <summary>
    /// Wraps from mine 0 to the last index of listMine.
    /// </summary>
    public void PreviousMine()
    {
        CurrentMineIndex--;
        if (CurrentMineIndex < 0)
            CurrentMineIndex = listMine.Length - 1;
        StartCoroutine(ActiveMine());
    }
    #endregion
    /// <summary>
    /// The declaration order drives OnChangeUpgradeTypeClick's cycling and the saved integer.
    /// </summary>
    public enum UPGRADE_TYPE
    {
        X1 = 0,
        X10,
        X50,
        MAX
    }
    public enum BUTTON_SPRITE
    {
        BOX_GRAY = 0,
        CIRCLE_GRAY,
        BOX_GREEN,
        CIRCLE_GREEN,
        BOX_YELLOW,
        CIRCLE_YELLOW
    }

    private UPGRADE_TYPE upgradeType;

    public GameObject currentView;
    public Transform bgMine;
    public PopupMoreSlot popupMoreSlot;

    public Coroutine eventCountdown;

    /// <summary>
    /// Popups are in opening order, and the last entry is what Escape closes.
    /// </summary>
    public List<GameObject> currentPopup;
    public Image imgMine, bgTree;
    public GameObject loadingView;

    [HideInInspector] public List<PrisonerRequest> listRequest;

    
    /// <summary>
    /// Local-clock moment when the next monster event becomes startable; persisted per mine.
    /// </summary>
    private DateTime eventTime;
    private bool canActiveEvent = false;
    [HideInInspector]
    public int dayStatus = 0;

    private float messageDelay;
    private int testcount;
    [HideInInspector]
    public bool canStartEvent;
    private int skipEventCash;

    public PopupDailyReward popupDailyReward;

    /// <summary>
    /// While true, SaveEventTime writes nothing.
    /// </summary>
    public bool isLoading = false;
    /// <summary>
    /// Created lazily by ShowTextUpgrade and drained one entry at a time by Update.
    /// </summary>
    private List<MessageGame> listMess;
    public Transform gameView;
    private DateTime timeStartOffline;

    /// <summary>
    /// Pairs one queued upgrade text with the world position where it will be spawned.
    /// </summary>
    private class MessageGame
    {
        public string mess;
        public Vector3 pos;

        public MessageGame(string pMess, Vector3 pos)
        {
            this.mess = pMess;
            this.pos = pos;
        }
    }
}
