/*
 * Lists the player's managers as pooled buttons under a grid, shows their count against the slot
 * limit, and orders the buttons by the chosen sort type. Active rebuilds the buttons from
 * GameData's manager list and caches that list. Sort, Update and ResetSlot then read the cached
 * list, so Active must run before them. Each frame Update reapplies the order, so any change in
 * the data list's order shows up in the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour
{

    public Transform grid;
    public Text textSort;
    public Text totalCount;
    private List<ButtonManager> listManager;
    private DataValue data;

    private DataValue.SORT_TYPE sortType = DataValue.SORT_TYPE.RARE;


    public void Active(int roomIDAssign = -1)
    {
        GameManager.instance.roomIDAssign = roomIDAssign;
        if (listManager == null)
        {
            listManager = new System.Collections.Generic.List<ButtonManager>();
        }
        else listManager.Clear();

        // Walks from the last child so the indices stay valid if despawning removes a child from
        // grid.
        for (int i = grid.childCount - 1; i >= 0; i--)
        {
            MyPool.DespawnObj("UI", grid.GetChild(i));
        }

        data = GameData.GetInstance().listManagerData;

        int maxSlot = PopupManager.GetMaxManagerSlot();
        totalCount.text = data.listManager.Count + "/" + maxSlot;
        for (int i = 0; i < data.listManager.Count; i++)
        {
            Transform managerItem = MyPool.SpawnObj("UI", "ManagerPrefab", grid);
            managerItem.localPosition = Vector3.zero;
            managerItem.localScale = Vector3.one;

            ButtonManager manager = managerItem.GetComponent<ButtonManager>();
            manager.Init(data.listManager[i], true);
            listManager.Add(manager);
        }

        textSort.text = "Sort By " + sortType.ToString();
        Sort();
        gameObject.SetActive(true);

    }

    public static int GetMaxManagerSlot()
    {
        int bonusAdd = Constant.GetIntPref("bonus_slot", 0);
        int free = Constant.GetIntPref("free_slot", 0);
        int paid = Constant.GetIntPref("buy_slot", 0);
        // Each bought slot purchase counts as five slots: with free 1, buy_slot 2 and bonus 3, the
        // limit is MAX_MANAGER plus 14.
        return Constant.MAX_MANAGER + free + paid * 5 + bonusAdd;
    }

    private void Sort()
    {
        data = GameData.GetInstance().listManagerData;
        data.Sort(sortType);
        for (int i = 0; i < listManager.Count; i++)
        {
            // Sibling order is the reverse of the sorted list: with three managers, the one at
            // data index 0 gets sibling index 2 and is placed last.
            int index = data.listManager.Count - data.listManager.IndexOf(listManager[i].Data) - 1;

            listManager[i].transform.SetSiblingIndex(index);
        }
    }
    private void Update()
    {
        for (int i = 0; i < listManager.Count; i++)
        {
            int index =  data.listManager.Count - data.listManager.IndexOf(listManager[i].Data) - 1;

            if(listManager[i].transform.GetSiblingIndex() != index)
            {
                listManager[i].transform.SetSiblingIndex(index);
            }
        }
    }

    private IEnumerator SortingProgess()
    {
        DataValue data = GameData.GetInstance().listManagerData;

        for (int i = 0; i < listManager.Count; i++)
        {
            int index = data.listManager.IndexOf(listManager[i].Data);
            listManager[i].name = index.ToString("00");
            listManager[i].transform.SetSiblingIndex(index);
            yield return new WaitForSeconds(0.01f);

        }
    }
    public void OnSort()
    {

        // Reaching MAX wraps to LEVEL, so MAX itself is never used as a sort type; the data is
        // re-sorted and the label updated afterwards.
        sortType = (DataValue.SORT_TYPE)((int)sortType + 1);
        if (sortType == DataValue.SORT_TYPE.MAX)
        {
            sortType = DataValue.SORT_TYPE.LEVEL;
        }

        Sort();
        textSort.text = "Sort By " + sortType.ToString();
    }
    public void Deactive()
    {
        gameObject.SetActive(false);
    }
    public void OnMoreSlot()
    {
        GameManager.instance.popupMoreSlot.OnActive();
    }
    public void ResetSlot()
    {
        int maxSlot = PopupManager.GetMaxManagerSlot();
        // Only the limit is recomputed; the count comes from the list cached by the last Active or
        // Sort.
        totalCount.text = data.listManager.Count + "/" + maxSlot;
    }
}
