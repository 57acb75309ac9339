/*
 * Shows the current mission group and pays out its main reward. The saved group index picks one
 * MissionGroup. Its unclaimed sub-story missions are spawned from the UI pool as Mission rows, and
 * its main-story mission drives the progress bar, the claim button and the reward preview. Each
 * sub-story row removed through OnRemoveMission(Mission) moves the main mission forward one step,
 * so clearing rows fills the main bar. Claiming pays the reward, clears the rows, saves the next
 * group index and rebuilds through Init. One sub-mission can be pinned to a detail panel; its
 * condition type is saved across sessions, and Update mirrors that row's progress.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class PopupMission : MonoBehaviour
{

    /// <summary>
    /// Ordered mission groups. The saved group index is 1-based, so group n is listGroup[n - 1].
    /// </summary>
    public List<MissionGroup> listGroup;

    /// <summary>
    /// Pooled rows shown for the current group. Init rebuilds the list, and OnClose empties it,
    /// returning each row to the UI pool.
    /// </summary>
    public List<Transform> listMissionPrefabs;

    public DALVEREX_BaseGameData gameData;

    public GameObject listMission;



    MissionGroup currentGroup;

    /// <summary>
    /// The group's MAIN_STORY mission. Its progress counts removed sub-story rows, and OnClaim pays
    /// its reward.
    /// </summary>
    MissionData mainMission;
    public GameObject box;
    public GameObject iconOther;
    public GameObject btClaim;
    public GameObject process;
    public GameObject noti;
    public Image imgReward;
    public Image imgProcess;
    public Image imgGuardian;
    public Image imgStars;
    public Text textReward;
    public Text textProcess;
    /// <summary>
    /// Indexed by the integer value of TypeReward, so its order must match that enum.
    /// </summary>
    public Sprite[] listRewardSprites;
    public Animator anim;
    public Text textMissionDetail;
    public Text textProcessDetai;
    public GameObject noMission;
    public Image processDetail;

    /// <summary>
    /// 1-based index of the active group, saved under the CurrentMissionGroup pref.
    /// </summary>
    int currentMissionGroup = 1;

    bool isTutMonster;

    /// <summary>
    /// Row pinned to the detail panel, or null when none is pinned; Update copies its progress
    /// while it is set.
    /// </summary>
    Mission missionDetail;

    /// <summary>
    /// Saved ConditionType of the pinned row; -1 means no row is pinned.
    /// </summary>
    int saveDetail = -1;

    /// <summary>
    /// Rebuilds everything from saved prefs. OnClaim calls it again after moving to the next group,
    /// so it starts the row list afresh instead of appending to it.
    /// </summary>
    public void Init()
    {
        listMissionPrefabs = new List<Transform>();
        currentMissionGroup = Constant.GetIntPref("CurrentMissionGroup", 1);
        bool needNoti = false;
        // Past the last group there is nothing to show, so the empty notice takes the place of the
        // claim button.
        if (currentMissionGroup <= listGroup.Count)
        {
            currentGroup = listGroup[currentMissionGroup - 1];
            for (int i = 0; i < currentGroup.listMission.Count; i++)
            {

                var mission = currentGroup.listMission[i];

                // Latches true once any mission in the group is complete, so the badge shows if at
                // least one mission is ready.
                if (!needNoti)
                {
                    needNoti = mission.IsComplete();
                }

                if (mission.misionType == DALVEREX_BaseGameData.MissionType.MAIN_SUB_STORY)
                {
                    // Claimed sub-missions get no row, so reopening the popup lists only
                    // outstanding ones.
                    if (!mission.IsClaim())
                    {
                        Transform missionPrefab = MyPool.SpawnObj("UI", "Mission", listMission.transform);

                        missionPrefab.localPosition = Vector3.zero;

                        missionPrefab.GetComponent<Mission>().Init(mission, this);

                        listMissionPrefabs.Add(missionPrefab);
                    }

                }
                else if (mission.misionType == DALVEREX_BaseGameData.MissionType.MAIN_STORY)
                {
                    mainMission = mission;
                }
            }
        }
        else
        {
            noMission.SetActive(true);
            btClaim.SetActive(false);
        }

        isTutMonster = Constant.GetBoolPref("monster_tut", false);
        // The badge needs both a completed mission and the monster_tut flag already set.
        noti.SetActive(needNoti && isTutMonster);
        // Past the last group there is no main mission left to show or claim.
        if (currentMissionGroup > listGroup.Count) return;
        // Either the claim button or the progress bar is shown, never both.
        if (mainMission.IsComplete())
        {
            btClaim.SetActive(true);
            process.SetActive(false);

        }
        else
        {
            btClaim.SetActive(false);
            process.SetActive(true);
            textProcess.text = mainMission.GetTextProcess();
            imgProcess.fillAmount = mainMission.GetProcess();
        }



        // Chooses the reward preview: a chest, a guardian card with a star strip, or an icon with
        // an amount.
        if (mainMission.rewardType == DALVEREX_BaseGameData.TypeReward.Box)
        {
            box.SetActive(true);
            iconOther.SetActive(false);
            imgGuardian.gameObject.SetActive(false);
        }
        else if (mainMission.rewardType == DALVEREX_BaseGameData.TypeReward.Rate_guardian_2_star)
        {
            box.SetActive(false);
            iconOther.SetActive(false);
            imgGuardian.gameObject.SetActive(true);
            imgGuardian.sprite = listRewardSprites[(int)mainMission.rewardType];
            // The star strip widens by 21 per star: 2 stars give 42, 3 give 63, 4 give 84 and 5
            // give 105. Both 4-star kinds share 84.
            imgStars.rectTransform.sizeDelta = new Vector2(42, 23);
        }
        else if (mainMission.rewardType == DALVEREX_BaseGameData.TypeReward.Rate_guardian_3_star)
        {
            box.SetActive(false);
            iconOther.SetActive(false);
            imgGuardian.gameObject.SetActive(true);
            imgGuardian.sprite = listRewardSprites[(int)mainMission.rewardType];
            imgStars.rectTransform.sizeDelta = new Vector2(63, 23);
        }
        else if (mainMission.rewardType == DALVEREX_BaseGameData.TypeReward.Rate_guardian_4_star)
        {
            box.SetActive(false);
            iconOther.SetActive(false);
            imgGuardian.gameObject.SetActive(true);
            imgGuardian.sprite = listRewardSprites[(int)mainMission.rewardType];
            imgStars.rectTransform.sizeDelta = new Vector2(84, 23);
        }
        else if (mainMission.rewardType == DALVEREX_BaseGameData.TypeReward.Epic_guardian_4_star)
        {
            box.SetActive(false);
            iconOther.SetActive(false);
            imgGuardian.gameObject.SetActive(true);
            imgGuardian.sprite = listRewardSprites[(int)mainMission.rewardType];
            imgStars.rectTransform.sizeDelta = new Vector2(84, 23);
        }
        else if (mainMission.rewardType == DALVEREX_BaseGameData.TypeReward.Epic_guardian_5_star)
        {
            box.SetActive(false);
            iconOther.SetActive(false);
            imgGuardian.gameObject.SetActive(true);
            imgGuardian.sprite = listRewardSprites[(int)mainMission.rewardType];
            imgStars.rectTransform.sizeDelta = new Vector2(105, 23);
        }
        else
        {
            box.SetActive(false);
            iconOther.SetActive(true);
            imgGuardian.gameObject.SetActive(false);
            imgReward.sprite = listRewardSprites[(int)mainMission.rewardType];
            switch (mainMission.rewardType)
            {
                case DALVEREX_BaseGameData.TypeReward.Coin:
                case DALVEREX_BaseGameData.TypeReward.Medal:
                    textReward.text = Constant.ToDoubleString(mainMission.number);
                    break;
                default:
                    textReward.text = mainMission.number.ToString("N0");
                    break;
            }
        }

        // Restores a detail panel pinned in an earlier session.
        saveDetail = Constant.GetIntPref("saveDetail", -1);
        if (saveDetail != -1)
        {
            SetDetailMission((DALVEREX_BaseGameData.ConditionType)saveDetail);
        }

    }


    /// <summary>
    /// Pins the first listed row that has this condition type and is not yet complete, then saves
    /// its type. If no row matches, missionDetail keeps its previous value, and the animation plays
    /// only when some row is pinned.
    /// </summary>
    public void SetDetailMission(DALVEREX_BaseGameData.ConditionType missionType)
    {
        for (int i = 0; i < listMissionPrefabs.Count; i++)
        {
            var mission = listMissionPrefabs[i].GetComponent<Mission>();

            if (mission.Data.conditionType == missionType &&
                !mission.Data.IsComplete())
            {
                missionDetail = mission;

                Constant.SetIntPref("saveDetail", (int)missionDetail.Data.conditionType);
                break;
            }
        }
        if (missionDetail != null)
        {
            anim.Play("active_detail");
        }

    }


    void OnEnable()
    {
    }

    /// <summary>
    /// Shows the popup by moving it back to the origin, its GameObject on again in case the back key
    /// turned it off. It also clears the badge and logs a view event that flags early sessions
    /// (session below 2).
    /// </summary>
    public void OnActive()
    {
        gameObject.SetActive(true);
        transform.localPosition = Vector3.zero;
        noti.SetActive(false);
        GameManager.instance.SetPopup(gameObject);
        var bundle = new[]{
                new Parameter("screen","mine"),
                new Parameter("ui","mission"),
                new Parameter("first_seasion",Splash.session<2?1:0)
            };

        Constant.LogFirebaseEvent("seasion_action", bundle);
    }

    public void OnBack()
    {
        // Parks the popup 3000 units to the left. Its GameObject stays active, so Update keeps
        // running while it is hidden.
        transform.localPosition = Vector3.right * -3000;
        GameManager.instance.RemovePopup(gameObject);
    }

    /// <summary>
    /// Unlike OnBack, this also despawns every row first.
    /// </summary>
    public void OnClose()
    {
        // Each call removes index 0, so the list shrinks until it is empty.
        while (listMissionPrefabs.Count > 0)
        {
            OnRemoveMission(listMissionPrefabs[0]);
        }
        missionDetail = null;
        transform.localPosition = Vector3.right * -3000;
        GameManager.instance.RemovePopup(gameObject);
    }


    /// <summary>
    /// Handles a finished row. The main mission gains one step per removed row before the row is
    /// despawned, and the claim button appears once that step completes it. Rows not in the list
    /// are ignored, so a second call for the same row changes nothing.
    /// </summary>
    public void OnRemoveMission(Mission mission)
    {
        if (listMissionPrefabs.Contains(mission.transform))
        {
            mainMission.UpdateProcess(mainMission.GetCurrentProcess() + 1);
            textProcess.text = mainMission.GetTextProcess();
            imgProcess.fillAmount = mainMission.GetProcess();
            if (mainMission.IsComplete())
            {
                btClaim.SetActive(true);
                process.SetActive(false);
            }
            listMissionPrefabs.Remove(mission.transform);

            MyPool.DespawnObj("UI", mission.transform);
        }
    }

    /// <summary>
    /// If the finished row was the pinned one, the panel closes and the saved pin is cleared. If
    /// nothing was pinned, the plain active animation plays instead.
    /// </summary>
    public void OnMissionDone(Mission aMission)
    {
        noti.SetActive(GameManager.instance.tutorialView.isTutReset);
        if (missionDetail == aMission)
        {
            var mainID = missionDetail.Data.mainID;

            anim.Play("end_detail");

            missionDetail = null;

            Constant.SetIntPref("saveDetail", -1);

            // When the finished pinned mission has mainID 106, each button view is re-enabled, a
            // BUILD_CITY mission is pinned and the map hand is shown.
            if (mainID == 106)
            {
                for (int i = 0; i < GameManager.instance.listButtonView.Length; i++)
                {
                    GameManager.instance.listButtonView[i].OnEnableImg();
                    SetDetailMission(DALVEREX_BaseGameData.ConditionType.BUILD_CITY);
                    GameManager.instance.tutorialView.handmap.SetActive(true);
                }
            }
        }
        else if (missionDetail == null)
        {
            anim.Play("active");
        }
    }

    /// <summary>
    /// Despawns a row without moving the main mission forward; OnClose uses this overload.
    /// </summary>
    public void OnRemoveMission(Transform mission)
    {
        if (listMissionPrefabs.Contains(mission))
        {
            listMissionPrefabs.Remove(mission);

            MyPool.DespawnObj("UI", mission);
        }
    }

    /// <summary>
    /// Builds the list at scene start, then turns on the tutorial view.
    /// </summary>
    void Start()
    {
        Init();
        GameManager.instance.tutorialView.gameObject.SetActive(true);
    }

    /// <summary>
    /// Copies the fill, name and progress text from the pinned row every frame, so the panel
    /// follows it live.
    /// </summary>
    void Update()
    {
        if (missionDetail != null)
        {
            processDetail.fillAmount = missionDetail.imgProcess.fillAmount;
            textMissionDetail.text = missionDetail.textName.text;
            textProcessDetai.text = missionDetail.textProcess.text;
        }
    }

    /// <summary>
    /// Marks the main mission as claimed before paying out, then moves on to the next group.
    /// </summary>
    public void OnClaim()
    {

        mainMission.Claim();
        SoundManager.PlaySound("victory");
        switch (mainMission.rewardType)
        {
            case DALVEREX_BaseGameData.TypeReward.Box:
                var listRandom = new List<KeyValuePair<ManagerData.TYPE, int>>();
                listRandom.Add(new KeyValuePair<ManagerData.TYPE, int>(ManagerData.TYPE.RARE, 2));

                // The chest's value is current income times 500, and its random list holds one
                // RARE entry weighted 2.
                GameManager.instance.popupChestOpen.InitDayReward(GameManager.instance.GetCurrentIncome() * 500, 5, listRandom, 0, false);
                break;
            case DALVEREX_BaseGameData.TypeReward.Coin:
                // Spawns five coin effects, each carrying a fifth of the amount.
                for (int i = 0; i < 5; i++)
                {
                    Transform acoin = MyPool.SpawnObj("UI", "CoinEffectCollect", GameManager.instance.textView);
                    acoin.transform.position = transform.position;
                    acoin.GetComponent<CoinEffectCollect>().Init(GameManager.instance.coinIcon.transform.position, mainMission.number / 5);
                }
                break;
            case DALVEREX_BaseGameData.TypeReward.Epic_guardian_4_star:
                var managerData = new ManagerData(ManagerData.TYPE.EPIC, CardSetting.GenerateData(ManagerData.TYPE.EPIC, 4));
                GameData.GetInstance().AddaManager(managerData);
                GameManager.instance.popupManagerDetail.Init(managerData, -1, true, true);
                break;
            case DALVEREX_BaseGameData.TypeReward.Epic_guardian_5_star:
                managerData = new ManagerData(ManagerData.TYPE.EPIC, CardSetting.GenerateData(ManagerData.TYPE.EPIC, 5));
                GameData.GetInstance().AddaManager(managerData);
                GameManager.instance.popupManagerDetail.Init(managerData, -1, true, true);
                break;
            case DALVEREX_BaseGameData.TypeReward.Gem:
                int amount = (int)mainMission.number;
                // Splits gems into effects of 5, plus one for the remainder. For example, 12 gives
                // two effects of 5 and one of 2.
                while (amount >= 5)
                {
                    amount -= 5;
                    Transform acash = MyPool.SpawnObj("UI", "CashEffectCollect", GameManager.instance.textView);
                    acash.transform.position = transform.position;
                    acash.GetComponent<TienEffectCollect>().Init(GameManager.instance.cashIcon.transform.position, 5);
                }
                if (amount > 0)
                {
                    Transform acash = MyPool.SpawnObj("UI", "CashEffectCollect", GameManager.instance.textView);
                    acash.transform.position = transform.position;
                    acash.GetComponent<TienEffectCollect>().Init(GameManager.instance.cashIcon.transform.position, amount);
                }

                GameManager.instance.ShowMessage("Your cash +" + mainMission.number);

                break;
            case DALVEREX_BaseGameData.TypeReward.Medal:
                // Medals are added straight to the total, with no fly-in effect.
                int amountMedal = (int)mainMission.number;
                GameManager.instance.ShowMessage("Your medals +" + mainMission.number);
                VangManager.GetInstance().TotalHuyChuong += amountMedal;
                break;
            case DALVEREX_BaseGameData.TypeReward.Rate_guardian_2_star:
                managerData = new ManagerData(ManagerData.TYPE.RARE, CardSetting.GenerateData(ManagerData.TYPE.RARE, 2));
                GameData.GetInstance().AddaManager(managerData);
                GameManager.instance.popupManagerDetail.Init(managerData, -1, true, true);
                break;
            case DALVEREX_BaseGameData.TypeReward.Rate_guardian_3_star:
                managerData = new ManagerData(ManagerData.TYPE.RARE, CardSetting.GenerateData(ManagerData.TYPE.RARE, 3));
                GameData.GetInstance().AddaManager(managerData);
                GameManager.instance.popupManagerDetail.Init(managerData, -1, true, true);
                break;
            case DALVEREX_BaseGameData.TypeReward.Rate_guardian_4_star:
                managerData = new ManagerData(ManagerData.TYPE.RARE, CardSetting.GenerateData(ManagerData.TYPE.RARE, 4));
                GameData.GetInstance().AddaManager(managerData);
                GameManager.instance.popupManagerDetail.Init(managerData, -1, true, true);
                break;

            case DALVEREX_BaseGameData.TypeReward.Slot:
                // The slot reward is banked in the bonus_slot pref, added to any amount already
                // stored there.
                int count = (int)mainMission.number;
                int bonusStandBy = Constant.GetIntPref("bonus_slot", 0);
                Constant.SetIntPref("bonus_slot", bonusStandBy + count);
                break;
        }

        // OnClose despawns the old rows; then the next group index is saved and Init rebuilds from
        // it.
        OnClose();
        currentMissionGroup++;
        Constant.SetIntPref("CurrentMissionGroup", currentMissionGroup);

        Init();

    }

}
