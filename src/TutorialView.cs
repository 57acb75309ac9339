/*
 * Runs the guided tutorials as a step counter. Each frame, Update reads Step and moves an even
 * value to the next odd one while starting a Talk or placing the hole highlight. OnSkipText and
 * OnClickHole then move Step on from odd values when the player taps the text or the hole. The
 * tutorial that runs is chosen by tutIndex (0 and 3) or else by a startTut flag, tested in a fixed
 * order. Progress is saved to prefs through Constant, and message waits use real time, so dialogue
 * still plays while Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using Firebase.Analytics;

public class TutorialView : MonoBehaviour {
    /// <summary>
    /// Both animators are driven by state name ("GuideAppear", "OpenMessage", "CloseMessage",
    /// "GuideDisappear"), so their controllers must contain those states.
    /// </summary>
    public Animator guide, message;
    public Text textMessage;
    /// <summary>
    /// The hole is moved over whichever control the player should tap next; taps on it reach
    /// OnClickHole.
    /// </summary>
    public Transform hole;
    public GameObject hole1;
    /// <summary>
    /// mess holds the full current line and shownMess the typed prefix; comparing them tells
    /// OnSkipText whether to finish the text or advance Step.
    /// </summary>
    private string mess, shownMess;
    /// <summary>
    /// Accumulates scaled frame time for the one-second pauses in the reset tutorial.
    /// </summary>
    private float tmpTime;
    private int step;
    public PopupCandidates popupCandicate;
    public PopupManagerDetail popupDetail;
    public Transform btRecuitment;
    public BottomButton btReset;
    public ResetView resetView;
    public GameObject motelBuilding;
    public ResetSkillItem btUpgradeMotel;
    public GameObject hand2;
    public GameObject handmap;
    public GameObject hand1;
    /// <summary>
    /// Index of the room in the first mine whose boost button the boost tutorial points at.
    /// </summary>
    private int roomIndexCache;
    /// <summary>
    /// With 0 Update runs the first tutorial, with 1 it does nothing, with 3 it runs the unlock
    /// tutorial, and with any other value it falls through to the startTut flags.
    /// </summary>
    public int tutIndex = 2;
    /// <summary>
    /// The isTut flags mean "already shown" and are loaded from prefs in Awake; the startTut flags
    /// below mean "running now".
    /// </summary>
    public bool isTutRecuitment = true, isTutMonster = true, isTutRush = true, isTutReset = true;
    bool startTutBoost, startTutRecuitMent, startTutChoseManager, startTutMonster, startTutReset;
    /// <summary>
    /// Disabled while a tutorial points at rooms, so the mine list cannot scroll away from the
    /// hole.
    /// </summary>
    ScrollRect scrRect;
    /// <summary>
    /// Restores progress from prefs. An index of 1 means the first tutorial ended, so its follow-up
    /// mission is shown again, and any index of 1 or more hides the overlay.
    /// </summary>
    void Awake() {
        tutIndex = Constant.GetIntPref("tutorial_index", 0);
        isTutRecuitment = Constant.GetBoolPref("manager_tut", false);
        isTutMonster = Constant.GetBoolPref("monster_tut", false);
        isTutReset = Constant.GetBoolPref("reset_tut", false);
        Step = 0;
        if (tutIndex == 1) {
            GameManager.instance.popupMission.SetDetailMission(DALVEREX_BaseGameData.ConditionType.UPGRADE_ROOM);
        }
        if (tutIndex >= 1) {
            gameObject.SetActive(false);
        }
        scrRect = GameManager.instance.listMineView[0].GetComponent<ScrollRect>();
    }
    /// <summary>
    /// Writes only to prefs and leaves the fields unchanged, so this object sees the result only
    /// where prefs are read again, as in Awake or StartTutManager.
    /// </summary>
    public void EndAllTurorial() {
        Constant.SetIntPref("tutorial_index", 2);
        Constant.SetBoolPref("boost_tut", true);
        Constant.SetBoolPref("manager_tut", true);
        Constant.SetBoolPref("monster_tut", true);
        Constant.SetBoolPref("reset_tut", true);
    }
    /// <summary>
    /// Returns scrolling whenever the overlay is hidden, so a tutorial that ends by deactivating
    /// this object does not leave the list locked.
    /// </summary>
    void OnDisable() {
        if (scrRect != null)
            scrRect.enabled = true;
    }
    public void EndTutMonster() {
        isTutMonster = true;
        Constant.SetBoolPref("monster_tut", true);
        Constant.LogFirebaseEvent("tutorial", new Parameter[] { new Parameter("tut_monster", "tutorial_end") });
    }
    /// <summary>
    /// Reads the pref, not tutIndex, and the two can differ. During the first tutorial the pref
    /// becomes 1 at the unlock click, while tutIndex stays 0 until step 9.
    /// </summary>
    public static int GetTutorialIndex() {        
        return Constant.GetIntPref("tutorial_index", 0);
    }
    /// <summary>
    /// Runs at most once per session, because isTutReset blocks reentry and the pref is saved at
    /// once. Step 12 enters UpdateTutReset at its upgrade stage, and clearing tmpTime makes the
    /// first prompt wait a full second.
    /// </summary>
    public void StartTutReset() {
        if (isTutReset)
            return;
        isTutReset = true;
        startTutReset = true;
        gameObject.SetActive(true);
        Step = 12;
        resetView.OnClickUpgrade();
        Constant.SetBoolPref("reset_tut", true);
        if (GameManager.instance.popupOffline.gameObject.activeInHierarchy) {
            GameManager.instance.popupOffline.gameObject.SetActive(false);
        }
        tmpTime = 0;
        hand2.SetActive(false);
        Constant.LogFirebaseEvent("tutorial", new Parameter[] { new Parameter("tut_reset", "tutorial_start") });
    }

    /// <summary>
    /// Freezes the game until OnClickHole at step 3 sets timeScale back to 1. The mine is scrolled
    /// to the room after the event room, which is the one the hole later targets.
    /// </summary>
    public void StartTutMonster() {
        Time.timeScale = 0;
        isTutMonster = true;
        GameManager.instance.ClearAllPopups();
        Constant.SetBoolPref("monster_tut", isTutMonster);
        startTutMonster = true;
        int roomID = GameManager.instance.MonsterEvent.roomID;
        GameManager.instance.listMine[GameManager.instance.MonsterEvent.mineID].MoveToRoomIndex(roomID + 1);
        scrRect.enabled = false;
        Step = 0;
        gameObject.SetActive(true);
        if (GameManager.instance.popupOffline.gameObject.activeInHierarchy) {
            GameManager.instance.popupOffline.gameObject.SetActive(false);
        }
        Constant.LogFirebaseEvent("tutorial", new Parameter[] { new Parameter("tut_monster", "tutorial_start") });

        BoostManager._instance.StartChicken(80f);
    }
    /// <summary>
    /// Started as the onDone of GuideDisappear when recruitment ends at step 6. Resetting Step to 0
    /// makes UpdateChooseManagerTutorial begin with its first line.
    /// </summary>
    private void StartChoseManager() {
        gameObject.SetActive(true);
        startTutChoseManager = true;
        Step = 0;
        GameManager.instance.listMine[0].MoveToTop();
        scrRect.enabled = false;
        if (GameManager.instance.popupOffline.gameObject.activeInHierarchy) {
            GameManager.instance.popupOffline.gameObject.SetActive(false) ;
        }
        Constant.LogFirebaseEvent("tutorial", new Parameter[] { new Parameter("tut_chose_manager", "tutorial_start") });
    }
    /// <summary>
    /// Clears the visible text and starts typing messageText; onDone runs about a second after the
    /// last character appears.
    /// </summary>
    public void Talk(string messageText, Action onDone = null) {
        mess = messageText;
        shownMess = string.Empty;
        textMessage.text = shownMess;
        StartCoroutine(Talking(onDone));
    }
    /// <summary>
    /// Re-reads the pref, so a completion saved since Awake skips the tutorial. The pref is marked
    /// done at the start, not when the tutorial ends.
    /// </summary>
    public void StartTutManager() {
        isTutRecuitment = Constant.GetBoolPref("manager_tut",false);
        if (isTutRecuitment)
            return;
        GameManager.instance.ClearAllPopups();
        btRecuitment.gameObject.SetActive(true);
        // Rebuilds the parent layout now that the button is shown, so its position is final when
        // step 2 moves the hole onto it.
        LayoutRebuilder.ForceRebuildLayoutImmediate(btRecuitment.transform.parent.GetComponent<RectTransform>());
        isTutRecuitment = true;
        Constant.SetBoolPref("manager_tut", true);
        startTutRecuitMent = true;
        gameObject.SetActive(true);
        Step = 0;
        GameManager.instance.listMine[0].MoveToTop();
        scrRect.enabled = false;
        if (GameManager.instance.popupOffline.gameObject.activeInHierarchy) {
            GameManager.instance.popupOffline.gameObject.SetActive(false);
        }        
        Constant.LogFirebaseEvent("tutorial", new Parameter[] { new Parameter("tut_recruit", "tutorial_start") });
    }

    /// <summary>
    /// Does not enter the tutIndex 3 flow. It sets and saves index 4 at once, hides the overlay and
    /// scrolls the first mine to room 1.
    /// </summary>
    public void StartTutorialUnlock() {
        gameObject.SetActive(false);
        GameManager.instance.listMine[0].MoveToRoomIndex(1);
        Constant.SetIntPref("tutorial_index", 4);
        tutIndex = 4;
        if (GameManager.instance.popupOffline.gameObject.activeInHierarchy) {
            GameManager.instance.popupOffline.gameObject.SetActive(false);
        }
        Constant.LogFirebaseEvent("tutorial", new Parameter[] { new Parameter("tut_unlock_cell", "tutorial_start") });
    }

    /// <summary>
    /// Plain wrapper over step; OnClickHole's reset branch writes step directly with the same
    /// effect.
    /// </summary>
    public int Step {
        get {
            return step;
        }
        set {
            step = value;
        }
    }
    public void ActiveMissionUnlockRoom3() {
        // Invoke finds the method by name and counts scaled time, so the mission appears after two
        // game seconds and waits longer while timeScale is 0.
        Invoke("UnlockCell3Mission", 2);
    }
    private void UnlockCell3Mission() {
        GameManager.instance.popupMission.SetDetailMission(DALVEREX_BaseGameData.ConditionType.UNLOCK_ROOM);
    }
    public bool IsTutManager() {
        // Also true whenever the overlay is active, whichever tutorial is running.
        return startTutRecuitMent || startTutChoseManager || gameObject.activeInHierarchy;
    }
    public bool IsTutMonster() {
        return this.startTutMonster;
    }
    /// <summary>
    /// Shows the guide only if it is hidden, with a 0.3 s animation, and replays the message
    /// opening every time. It then types one character per 0.015 s. A 40-character line needs about
    /// 0.6 s of typing, plus the 0.3 s opening and a 1 s pause before onDone.
    /// </summary>
    IEnumerator Talking(Action onDone) {
        if (!guide.gameObject.activeSelf) {
            guide.gameObject.SetActive(true);
            guide.Play("GuideAppear", 0, 0f);
            yield return new WaitForSecondsRealtime(0.3f);
        }
        if (!message.gameObject.activeSelf) {
            message.gameObject.SetActive(true);
            message.Play("OpenMessage", 0, 0f);
        } else {
            message.Play("OpenMessage", 0, 0f);
        }
        
        yield return new WaitForSecondsRealtime(0.3f);

        // Lengths are compared on each pass, so once OnSkipText sets shownMess to mess the typing
        // stops and the final pause begins.
        while (shownMess.Length < mess.Length) {
            shownMess = shownMess + mess[shownMess.Length];
            textMessage.text = shownMess;
            yield return new WaitForSecondsRealtime(0.015f);
        }
        yield return new WaitForSecondsRealtime(1f);
        if (onDone != null)
            onDone();
    }
    /// <summary>
    /// Closes the message and then the guide, 0.3 s each in real time. With deactive set, it also
    /// hides the overlay before onDone runs.
    /// </summary>
    IEnumerator GuideDisappear(bool deactive = false, Action onDone = null) {
        shownMess = string.Empty;
        textMessage.text = shownMess;
        message.Play("CloseMessage", 0, 0f);
        textMessage.text = string.Empty;
        yield return new WaitForSecondsRealtime(0.3f);
        guide.Play("GuideDisappear", 0, 0f);
        yield return new WaitForSecondsRealtime(0.3f);        
        guide.gameObject.SetActive(false);
        if (deactive)
            gameObject.SetActive(false);
        if (onDone != null)
            onDone();
    }

    /// <summary>
    /// Steps 0, 2 and 4 speak, and OnSkipText moves 1 to 2, 3 to 4 and 5 to 6. Step 6 puts the hole
    /// on room 0's unlock button. The click at 7 unlocks the room, and its reply sets 9, which
    /// finishes the tutorial here.
    /// </summary>
    void FirstTutUpdate() {
        switch (Step) {
            case 0:
                Step = 1;
                Talk(Languagemanager.Get("tutorial1_0"), delegate
                {
                    
                });
                break;
            case 2:
                Step = 3;
                Talk(Languagemanager.Get("tutorial1_1"), delegate
                {
                    
                });
                break;
            case 4:
                Step = 5;
                Talk(Languagemanager.Get("tutorial1_2"), delegate
                {
                    // The guard stops the callback from pulling Step back if a tap has already
                    // moved past 5.
                    if (Step < 6)
                        Step = 6;
                });
                break;
            case 6:
                Step = 7;
                if (GameManager.instance.listMine[0].listRoom[0].roomUI != null) {
                    hole.gameObject.SetActive(true);
                    hole.position = GameManager.instance.listMine[0].listRoom[0].roomUI.btUnlock.transform.position;
                }
                break;
            case 9:
                // Saving index 1 makes Awake show the UPGRADE_ROOM mission and hide the overlay on
                // later launches.
                tutIndex = 1;
                StartCoroutine(GuideDisappear(false));
                Constant.SetIntPref("tutorial_index", tutIndex);
                Step = 0;
                GameManager.instance.popupMission.SetDetailMission(DALVEREX_BaseGameData.ConditionType.UPGRADE_ROOM);
                gameObject.SetActive(false);
                break;
        }
    }
    /// <summary>
    /// One skippable line at step 1, then a second line whose onDone places the hole on the lock
    /// view of the room after the event room. The hole appears only after the line finishes, and
    /// OnClickHole at step 3 ends the tutorial.
    /// </summary>
    void UpdateMonsterTutorial() {
        switch (Step) {
            case 0:
                Step = 1;
                Talk(Languagemanager.Get("tutorialMonster_0"), null);
                break;
            case 2:
                Step = 3;
                Talk(Languagemanager.Get("tutorialMonster_1"), delegate
                {
                    hole.gameObject.SetActive(true);
                    int roomID = GameManager.instance.MonsterEvent.roomID;
                    hole.position = GameManager.instance.listMine[GameManager.instance.MonsterEvent.mineID].listRoom[roomID + 1].roomUI.lockView.transform.position;
                });
                break;            
        }
    }
    // Update is called once per frame
    void Update() {
        // Branches are tested in order, so while tutIndex is 0, 1 or 3 no startTut flag is
        // processed here.
        if (tutIndex ==0) {
            FirstTutUpdate();
        } else if (tutIndex ==1 ) {
        } else if (tutIndex == 3) {
            switch (Step) {
                case 0:
                    Step = 1;
                    Talk(Languagemanager.Get("tutorial3_0"), delegate
                    {
                    });
                    // Turns on this object's Image, which OnClickHole's tutIndex 1 branch turns
                    // off again at the X10 step.
                    GetComponent<Image>().enabled = true;
                    break;
                case 2:
                    Step = 3;
                    Talk(Languagemanager.Get("tutorial3_1"), delegate
                    {
                    });
                    break;
                case 4:
                    Step = 5;
                    Talk(Languagemanager.Get("tutorial3_2"), delegate
                    {
                        if (Step < 6)
                            Step = 6;
                    });
                    break;
                case 6:
                    Step = 7;
                    hole.gameObject.SetActive(true);
                    hole.position = GameManager.instance.listMine[0].listRoom[1].roomUI.btUnlock.transform.position;
                    break;
                case 9:
                    // Step 10 stops this case from repeating during the 0.6 s GuideDisappear. The
                    // index is saved at once, but the overlay is hidden and Step reset only when
                    // the coroutine completes.
                    Step = 10;
                    StartCoroutine(GuideDisappear(true, delegate
                    {
                        tutIndex = 4;
                        gameObject.SetActive(false);
                        Step = 0;
                    }));                    
                    Constant.SetIntPref("tutorial_index", 4);
                    break;
            }
        } else if (startTutBoost) {
            // OnSkipText moves this tutorial on from 1, 3 and 5. Steps 2 and 6 both put the hole
            // on the boost button of room roomIndexCache in the first mine.
            switch (Step) {
                case 0:
                    Step = 1;
                    Talk(Languagemanager.Get("tutorial5_0"), null);
                    break;
                case 2:
                    Step = 3;
                    hole.gameObject.SetActive(true);
                    hole.position = GameManager.instance.listMine[0].listRoom[roomIndexCache].roomUI.btBoost.transform.position;
                    break;
                case 4:
                    Step = 5;
                    Talk(Languagemanager.Get("tutorial5_1"), delegate
                    {
                        if (Step < 6)
                            Step = 6;
                    });
                    break;
                case 6:
                    Step = 7;
                    hole.gameObject.SetActive(true);
                    hole.position = GameManager.instance.listMine[0].listRoom[roomIndexCache].roomUI.btBoost.transform.position;
                    break;
                
                case 9:
                    // Ending gives scrolling back, saves the boost pref and returns Step to 0.
                    startTutBoost = false;
                    scrRect.enabled = true;
                    StartCoroutine(GuideDisappear(true));                    
                    Constant.SetBoolPref("boost_tut", true);
                    Step = 0;                    
                    break;
            }
        } else if (startTutRecuitMent) {
            // After the intro line, step 2 points at the recruit button, and the click at 3 opens
            // the candidates popup.
            switch (Step) {
                case 0:
                    Step = 1;
                    Talk(Languagemanager.Get("tutorialManager_0"), null);
                    hole.gameObject.SetActive(false);
                    break;
                case 2:
                    Step = 3;
                    hole.gameObject.SetActive(true);
                    hole.position = btRecuitment.transform.position;
                    break;
                case 4:
                    Step = 5;
                    Talk(Languagemanager.Get("tutorialManager_1"), delegate
                    {
                        if (Step < 6 && startTutRecuitMent)
                            Step = 6;
                    });
                    break;
                // Case 4 sets 5, and the next frame reaches this case, so the hole moves to the
                // popup right after the second line starts. The onDone guard then usually finds
                // Step already at 6.
                case 5:
                    Step = 6;
                    hole.gameObject.SetActive(true);
                    hole.position = popupCandicate.tutPoint.position;
                    break;
                case 9:
                    break;
            }
        } else if (startTutChoseManager) {
            UpdateChooseManagerTutorial();
        } else if (startTutMonster) {
            UpdateMonsterTutorial();
        }else if (startTutReset) {
            UpdateTutReset();
        }        
    }
    /// <summary>
    /// Entered at 0 or at 12 from StartTutReset. Each timed case waits until tmpTime passes one
    /// second of scaled time, then prompts and parks on an odd step for OnClickHole. Step 11 opens
    /// the upgrade, 13 clicks the building, 15 upgrades, and 16 hides the overlay and shows hand2.
    /// </summary>
    void UpdateTutReset() {
        switch (Step) {
            case 0:
                tmpTime+=Time.deltaTime;
                if (tmpTime > 1) {
                    Step = 11;
                    tmpTime = 0;
                    Talk(Languagemanager.Get("tutorialReset_4"), delegate {
                        hole.gameObject.SetActive(true);
                        // Places the hole one world unit below the prison view, then hides the
                        // guide so only the hole remains.
                        hole.position = resetView.prisonView.transform.position - Vector3.up;
                        StartCoroutine(GuideDisappear(false));
                    });
                }
                break;
            case 12:
                tmpTime+=Time.deltaTime;
                if (tmpTime > 1) {
                    Step = 13;
                    tmpTime = 0;
                    Talk(Languagemanager.Get("Tap here to upgrade!"), delegate
                    {
                        hole.gameObject.SetActive(true);
                        // The building is drawn by the map camera. Its position goes to screen
                        // space and back into world space through the main camera at depth 8.7,
                        // then z is set to -1.3 so the hole sits over it.
                        Vector3 pos = GameManager.instance.mapView.mapCamera.WorldToScreenPoint(motelBuilding.transform.position);
                        pos.z = 8.7f;
                        var worldPoint = Camera.main.ScreenToWorldPoint(pos);
                        worldPoint.z = -1.3f;
                        hole.position = worldPoint;
                    });
                }
                break;
            case 14:
                tmpTime+=Time.deltaTime;
                if (tmpTime > 1) {
                    Step = 15;
                    tmpTime = 0;
                    hole.gameObject.SetActive(true);
                    hole.position = btUpgradeMotel.button1.transform.position;
                }
                break;
            case 16:
                startTutReset = true;
                gameObject.SetActive(false);
                hand2.SetActive(true);
                break;
        }

    }
    /// <summary>
    /// Ends the unlock tutorial in memory and in prefs, and shows the FIGHT_MONSTER mission.
    /// </summary>
    public void SetEndUnlockTut() {
        tutIndex = 4;
        Constant.SetIntPref("tutorial_index", 4);
        GameManager.instance.popupMission.SetDetailMission(DALVEREX_BaseGameData.ConditionType.FIGHT_MONSTER);
    }
    /// <summary>
    /// These lines have no callbacks, so every odd step waits for the player. Steps 5, 7 and 17
    /// need a hole click (room 0 avatar, manager entry, assign button). Steps 1, 3, 9, 11, 13 and
    /// 15 need a text tap, and 11, 13 and 15 also accept a hole tap.
    /// </summary>
    private void UpdateChooseManagerTutorial() {
        switch (Step) {
            case 0:
                Step = 1;
                Talk(Languagemanager.Get("tutorialManager_2"));
                break;
            case 2:
                Step = 3;
                Talk(Languagemanager.Get("tutorialManager_3"));
                break;
            case 4:
                Step = 5;
                hole.position = GameManager.instance.listMine[0].listRoom[0].roomUI.avatar.transform.position;
                hole.gameObject.SetActive(true);
                break;
            case 6:
                Step = 7;
                Talk(Languagemanager.Get("tutorialManager_4"));
                
                hole.gameObject.SetActive(true);
                hole.position = GameManager.instance.popupChoseManager.managerPoint.position;
                break;
            case 8:
                Step = 9;
                Talk(Languagemanager.Get("tutorialManager_5"));
                break;       
            case 10:
                Step = 11;
                Talk(Languagemanager.Get("tutorialManager_6"));
                hole.gameObject.SetActive(true);
                hole.position = popupDetail.managePoints.position;
                break;
            case 12:
                Step = 13;
                Talk(Languagemanager.Get("tutorialManager_7"));
                hole.position = popupDetail.textHp.transform.position;
                break;
            case 14:
                Step = 15;
                Talk(Languagemanager.Get("tutorialManager_8"));
                hole.position = popupDetail.textControl.transform.position;
                break;
            case 16:
                Step = 17;
                Talk(Languagemanager.Get("tutorialManager_9"));
                hole.gameObject.SetActive(true);
                hole.position = popupDetail.btAssign.transform.position;
                break;
        }
    }
    /// <summary>
    /// The first tap on a running line shows all of it, and the second advances Step by one. Only
    /// the listed odd steps react, so taps at hole steps do nothing here.
    /// </summary>
    public void OnSkipText() {
        // As in Update, the tutIndex tests come first, so the flag tutorials other than boost
        // react only when tutIndex is not 0, 1 or 3.
        if (tutIndex == 0 || tutIndex == 3 || startTutBoost) {
            if (Step == 1 || Step == 3 || Step == 5) {
                if (!shownMess.Equals(mess)) {
                    shownMess = mess;
                    textMessage.text = shownMess;
                } else {
                    Step++;
                }
            }
        } else if (tutIndex == 1) {
        } else if (startTutRecuitMent) {
            if (Step == 1) {
                if (!shownMess.Equals(mess)) {
                    shownMess = mess;
                    textMessage.text = shownMess;
                } else {
                    Step++;
                }
            }
        } else if (startTutChoseManager) {            
            if (Step == 1 || Step == 3 || Step == 9 || Step == 11 || Step == 13 || Step == 15) {
                if (!shownMess.Equals(mess)) {
                    shownMess = mess;
                    textMessage.text = shownMess;
                }
                else {
                    Step++;
                }
            }
            
        } else if (startTutMonster) {
            if (Step == 1) {
                if (!shownMess.Equals(mess)) {
                    shownMess = mess;
                    textMessage.text = shownMess;
                }
                else {
                    Step++;
                }
            }
        } else if (startTutReset) {
            OnResetSkip();
        }
    }
    /// <summary>
    /// Same two-tap rule for the reset tutorial, at steps 1, 3, 5 and 7.
    /// </summary>
    private void OnResetSkip() {
        if (Step == 1 || Step == 3 || Step == 7 || Step == 5) {
            if (!shownMess.Equals(mess)) {
                shownMess = mess;
                textMessage.text = shownMess;
            }
            else {
                Step++;
            }
        }
    }
    /// <summary>
    /// Performs the real game action behind the highlighted control, then advances Step; the branch
    /// order matches Update.
    /// </summary>
    public void OnClickHole() {
        if (tutIndex == 0) {
            if (Step == 7) {
                GameManager.instance.listMine[0].listRoom[0].OnUnlockClick();
                Step = 8;
                hole.gameObject.SetActive(false);
                // The pref becomes 1 at this click, before step 9 updates tutIndex, so leaving
                // during the final line still counts the tutorial as done.
                Constant.SetIntPref("tutorial_index", 1);
                Talk(Languagemanager.Get("tutorial1_3"), delegate
                {
                    Step = 9;
                });
            }
        } else if (tutIndex == 1) {
            // Step 2 upgrades room 0 without advancing. At step 5 only a switch to X10 moves on,
            // and each other upgrade type plays its own hint line.
            if (Step == 2) {
                GameManager.instance.listMine[0].listRoom[0].OnUpgradeRoom();                
            }
            if (Step == 5) {
                    GameManager.instance.OnChangeUpgradeTypeClick();
                    if (GameManager.instance.UpgradeType == GameManager.UPGRADE_TYPE.X10) {
                        Step = 6;
                        hole.gameObject.SetActive(false);
                        GetComponent<Image>().enabled = false;
                        Talk(Languagemanager.Get("tutorial2_5"), null);
                        
                    } else if (GameManager.instance.UpgradeType == GameManager.UPGRADE_TYPE.X1) {
                        Talk(Languagemanager.Get("tutorial2_2"), null);
                    } else if (GameManager.instance.UpgradeType == GameManager.UPGRADE_TYPE.X50) {
                        Talk(Languagemanager.Get("tutorial2_3"), null);
                    } else if(GameManager.instance.UpgradeType == GameManager.UPGRADE_TYPE.MAX) {
                        Talk(Languagemanager.Get("tutorial2_4"), null);
                    }              
            }
        } else if (tutIndex == 3) {
            if (Step == 7) {
                GameManager.instance.listMine[0].listRoom[1].OnUnlockClick();
                Step = 8;
                hole.gameObject.SetActive(false);
                Talk("Well done!", delegate
                {
                    Step = 9;
                });
                Constant.SetIntPref("tutorial_index", 4);
                Constant.LogFirebaseEvent("tutorial", new Parameter[] { new Parameter("tut_unlock_cell", "tutorial_end") });
            }
        } else if (startTutRecuitMent) {
            if (Step == 3) {
                popupCandicate.OnActive();               
                Step = 4;
                hole.gameObject.SetActive(false);
            } else if (Step == 6) {
                // Ends recruitment by saving the pref, restoring scrolling, adding a tutorial
                // candidate and closing the popup. StartChoseManager runs once the guide has gone.
                popupCandicate.OnActive(); 
                startTutRecuitMent = false;
                scrRect.enabled = true;
                isTutRecuitment = true;
                Constant.SetBoolPref("manager_tut", isTutRecuitment);
                Constant.LogFirebaseEvent("tutorial", new Parameter[] { new Parameter("tut_recruit", "tutorial_end") });
                Step = 0;
                hole.gameObject.SetActive(false);
                StartCoroutine(GuideDisappear(false, StartChoseManager));
                popupCandicate.AddCandidateTut();
                popupCandicate.OnBack();
            }
        } else if (startTutChoseManager) {
            if (Step == 5) {
                GameManager.instance.popupChoseManager.Active(GameManager.instance.listMine[0].listRoom[0]);
                Step = 6;
                hole.gameObject.SetActive(false);
            } else if (Step == 7) {
                GameManager.instance.popupChoseManager.OnClickManagerTut();
                Step = 8;
                hole.gameObject.SetActive(false);
            } else if (Step == 17) {
                popupDetail.Assign();
                Step = 18;
                hole.gameObject.SetActive(false);
                GameManager.instance.popupChoseManager.Deactive();
                gameObject.SetActive(false);
                startTutChoseManager = false;
                scrRect.enabled = true;
                Constant.LogFirebaseEvent("tutorial", new Parameter[] { new Parameter("tut_chose_manager", "tutorial_end") });
                GameManager.instance.popupMission.SetDetailMission(DALVEREX_BaseGameData.ConditionType.FIGHT_MONSTER);
            }else if (Step == 11 || Step == 13 || Step == 15) {
                if (!shownMess.Equals(mess)) {
                    shownMess = mess;
                    textMessage.text = shownMess;
                }
                else {
                    Step++;
                }
            }

        } else if (startTutMonster) {
            if (Step == 3) {
                Step = 4;
                // Restores the time scale frozen in StartTutMonster before clicking the target
                // room.
                Time.timeScale = 1;
                int roomID = GameManager.instance.MonsterEvent.roomID;
                GameManager.instance.listMine[GameManager.instance.MonsterEvent.mineID].listRoom[roomID+1].RoomClick();
                gameObject.SetActive(false);
                startTutMonster = false;
                scrRect.enabled = true;
            }
        } else if (startTutReset) {

            if (step == 9) {
                // Step 9 confirms the reset and logs the end event; steps 11 to 15 then walk
                // through the motel upgrade.
                resetView.Confirm();
                step = 10;
                Constant.SetBoolPref("reset_tut", true);
                hole.gameObject.SetActive(false);
                Constant.LogFirebaseEvent("tutorial", new Parameter[] { new Parameter("tut_reset", "tutorial_end") });
            } else if (step == 11) {
                resetView.OnClickUpgrade();
                step = 12;
                Constant.SetBoolPref("reset_tut", true);
                hole.gameObject.SetActive(false);
            } else if (step == 13) {
                motelBuilding.transform.parent.GetComponent<Building>().Click();
                step = 14;
                hole.gameObject.SetActive(false);
            } else if (step == 15) {
                btUpgradeMotel.Upgrade();
                step = 16;
                hole.gameObject.SetActive(false);
            }
        }
    }
}
