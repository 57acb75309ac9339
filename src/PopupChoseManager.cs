/*
 * Shows a manager picker for one room. Active stores the room controller and records its index as
 * GameManager's roomIDAssign, then rebuilds a grid of pooled manager buttons from GameData and
 * fills the room panel. InitRoomInfo builds a "Cell room-cell" label, copies coin and upgrade
 * progress from the room's UI, and shows the assigned manager's stats and ability icons or an
 * empty state. Sorting reorders the shared manager data, and Update keeps each button's sibling
 * index mirrored to that order. RemoveManager unassigns the room's manager, saves and refreshes.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using System.Collections.Generic;

public class PopupChoseManager : MonoBehaviour
{
    public Transform grid;
    public Text textSort;

    private List<ButtonManager> listManager;

    public Text textRoomName, textValue, textUpgrade;
    public Text textHp, textControl;

    public GameObject ability1;
    public GameObject ability2;

    public GameObject btRight;
    public GameObject btLeft;
    public GameObject btEmpty;
    public GameObject btRemove;

    public Image imgAbility1;
    public Image imgAbility2;
    public Image processValue;
    public Image processUpgrade;
    public Image skill1, skill2;

    public ButtonManager btManager;
    public Transform managerPoint;

    public void OnClickManagerTut()
    {
        // Tutorial hook that opens the first manager's detail; an empty list does nothing.
        if (listManager.Count > 0)
        {
            listManager[0].OnClickDetail();
        }
    }

    private RoomController controller;
    private DataValue data;

    public void Active(RoomController pController)
    {
        SoundManager.PlaySound("popup");
        // The controller must be set before InitListManager and InitRoomInfo, which both read it.
        controller = pController;
        GameManager.instance.roomIDAssign = controller.index;
        InitListManager();
        InitRoomInfo();
        gameObject.SetActive(true);
        Parameter[] p =
        {
            new Parameter("screen", "mine"),
            new Parameter("ui", "chose_manager"),
            new Parameter("first_seasion", Splash.session < 2 ? 1L : 0L),
        };
        Constant.LogFirebaseEvent("seasion_action", p);
		GameManager.instance.SetPopup(gameObject);
	}

    public void UpdateInfo()
    {
        InitRoomInfo();
        for (int i = 0; i < listManager.Count; i++)
        {
            listManager[i].UpdateStatus();
        }
    }

    public void InitListManager()
    {
        if (listManager == null)
        {
            listManager = new List<ButtonManager>();
        }
        else
        {
            listManager.Clear();
        }

        // Walks the children from last to first, so detaching a child during despawn does not
        // shift the indices still to visit.
        for (int i = grid.childCount - 1; i >= 0; i--)
            MyPool.DespawnObj("UI", grid.GetChild(i));

        data = GameData.GetInstance().listManagerData;
        for (int i = 0; i < data.listManager.Count; i++)
        {
            Transform item = MyPool.SpawnObj("UI", "ManagerPrefab", grid);
            item.localPosition = Vector3.zero;
            item.localScale = Vector3.one;
            ButtonManager button = item.GetComponent<ButtonManager>();
            button.Init(data.listManager[i], true);
            listManager.Add(button);
        }

        textSort.text = "Sort By " + sortType.ToString();
        Sort();
    }

    /// <summary>
    /// Kept across openings, so the popup reopens with the last chosen sort.
    /// </summary>
    private DataValue.SORT_TYPE sortType = DataValue.SORT_TYPE.RARE;

    public void InitRoomInfo()
    {
        int cellIndex = 0, room = 0;
        // START_ROOM holds the first index of each room, scanned from the end. If it were {0, 5,
        // 12}, index 7 matches entry 1 and gives room 2, cell 7 - 5 + 1 = 3, so the label reads
        // "Cell 2-3". If nothing matches, the label reads "Cell 0-0".
        for (int i = Constant.START_ROOM.Length - 1; i >= 0; i--)
        {
            if (controller.index >= Constant.START_ROOM[i])
            {
                room = i + 1;
                cellIndex = controller.index - Constant.START_ROOM[i] + 1;
                break;
            }
        }

        textRoomName.text = "Cell " + room + "-" + cellIndex;

        // Without a room UI the value and progress fields keep whatever an earlier call set.
        if (controller.roomUI != null)
        {
            textValue.text = controller.roomUI.textCoinValue.text;
            textUpgrade.text = controller.roomUI.textUpgradeProcess.text;
            processUpgrade.fillAmount = controller.roomUI.processUpgrade.fillAmount;
            processValue.fillAmount = controller.roomUI.processCoin.fillAmount;
        }

        ManagerData manager = controller.GetManagerData;
        if (manager != null)
        {
            textHp.text = manager.GetHealth().ToString();
            textControl.text = manager.GetControl().ToString();

            ability1.SetActive(manager.abilityType != ManagerData.TYPE_ABILITY.NONE);
            ability2.SetActive(manager.abilityType1 != ManagerData.TYPE_ABILITY.NONE);

            if (manager.abilityType == ManagerData.TYPE_ABILITY.NONE)
                skill1.gameObject.SetActive(false);
            else
            {
                skill1.gameObject.SetActive(true);
                // The ability enum value is used directly as the index into iconSkill.
                skill1.sprite = GameManager.instance.iconSkill[(int) manager.abilityType];
            }

            if (manager.abilityType1 == ManagerData.TYPE_ABILITY.NONE)
                skill2.gameObject.SetActive(false);
            else
            {
                skill2.gameObject.SetActive(true);
                skill2.sprite = GameManager.instance.iconSkill[(int) manager.abilityType1];
            }

            btEmpty.SetActive(false);
            btManager.gameObject.SetActive(true);
            btManager.Init(manager, true);
            btRemove.SetActive(true);
        }
        else
        {
            textHp.text = "0";
            textControl.text = "0";
            ability1.SetActive(false);
            ability2.SetActive(false);
            btEmpty.SetActive(true);
            btManager.gameObject.SetActive(false);
            btRemove.SetActive(false);
        }
    }

    private void OnRemoveManager()
    {
    }

    public void RemoveManager()
    {
        ManagerData manager = controller.GetManagerData;
        if (manager != null)
        {
            // Runs before roomIndex is set to -1, so GameManager still receives the room the
            // manager held.
            GameManager.OnRemoveManager(manager.roomIndex);
            manager.roomIndex = -1;
            GameData.GetInstance().SaveManager();
            UpdateInfo();
        }
    }

    private void Update()
    {
        for (int i = 0; i < listManager.Count; i++)
        {
            // Reverse order: with 5 managers, the one at data position 0 belongs at sibling index
            // 4, the end of the grid.
            int expectId = data.listManager.Count - data.listManager.IndexOf(listManager[i].Data) - 1;
            if (listManager[i].transform.GetSiblingIndex() != expectId)
            {
                listManager[i].transform.SetSiblingIndex(expectId);
            }
        }
    }

    private void Sort()
    {
        data = GameData.GetInstance().listManagerData;
        // Sorts the shared GameData list in place. Sibling indices are then derived from each
        // button's position in that list.
        data.Sort(sortType);
        for (int i = 0; i < listManager.Count; i++)
        {
            listManager[i].transform.SetSiblingIndex(listManager.Count - data.listManager.IndexOf(listManager[i].Data) -
                                                     1);
        }
    }

    public void OnSort()
    {
        // Steps to the next sort type and wraps to LEVEL on reaching MAX.
        sortType++;
        if (sortType == DataValue.SORT_TYPE.MAX)
            sortType = DataValue.SORT_TYPE.LEVEL;

        Sort();
        textSort.text = "Sort By " + sortType.ToString();
    }

    public void Deactive()
    {
        gameObject.SetActive(false);
		GameManager.instance.RemovePopup(gameObject);
    }
}
