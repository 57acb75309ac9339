/*
 * Collects the RoomController children of this object for one mine and sums their income and
 * prisoner counts, caching the totals in prefs keyed by mine ID. Init builds the room list only
 * once, giving each child a room index offset by Constant.START_ROOM for the mine, and every call
 * refreshes the income total. Online income is the room sum scaled by the VALUE_ONLINE skill
 * factor, and offline income is scaled by VALUE_OFFLINE. Other methods reset stored totals and
 * rooms, or tween this object's parent toward a room while vertical scrolling on the first mine
 * view's ScrollRect is off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class RoomManager : MonoBehaviour
{
    public double vangPerSecond;
    public List<RoomController> listRoom;
    public int mineID;
    /// <summary>
    /// Guards the list build, so a repeated Init only changes mineID and recomputes income.
    /// </summary>
    bool isInit;

    public void Init(int mineID)
    {
        this.mineID = mineID;
        if (!isInit)
        {
            isInit = true;
            listRoom = new List<RoomController>();
            // Children without a RoomController are skipped but still advance i. The room index is
            // the child position plus START_ROOM[mineID], so child 2 of a mine starting at 10
            // becomes room 12.
            for (int i = 0; i < transform.childCount; ++i)
            {
                RoomController controller = transform.GetChild(i).GetComponent<RoomController>();
                if (controller != null)
                {
                    controller.Init(i + Constant.START_ROOM[mineID]);
                    listRoom.Add(controller);
                }
            }
        }
        SetVangPerSecond();
    }

    public void AddFullHappy()
    {
        // Only rooms whose GetManagerData is non-null get the 100 happiness.
        for (int i = 0; i < listRoom.Count; ++i)
        {
            if (listRoom[i].GetManagerData != null)
            {
                listRoom[i].AddHappy(100);
            }
        }
    }

    public void SetVangPerSecond()
    {
        vangPerSecond = GetVangPerSecond();
        // Cached as a string pref per mine. Mission then receives the game-wide income from
        // GameManager, not this mine's figure.
        Constant.SetStringPref("vang_per_s" + mineID, vangPerSecond.ToString());
        Mission.CoinVelocity(GameManager.instance.GetCurrentIncome());
    }

    /// <summary>
    /// Static, so a mine's cached totals can be zeroed by index without an instance.
    /// </summary>
    public static void ResetValue(int index)
    {
        Constant.SetStringPref("vang_per_s" + index, "0");
        Constant.SetIntPref("total_prison" + index, 0);
    }

    public double GetVangPerSecond()
    {
        double vangPerSecond = 0;
        for (int i = 0; i < listRoom.Count; ++i)
        {
            RoomController roomCtrl = listRoom[i];
            if (roomCtrl != null)
            {
                vangPerSecond += roomCtrl.GetVangPerSecond();
            }
        }
        float value=Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.VALUE_ONLINE);
        // The unscaled sum is cached separately before the skill factor is applied: rooms summing
        // 50 with a factor of 1.2 store 50 raw and return 60.
        Constant.SetStringPref("vang_per_s_raw" + mineID, vangPerSecond.ToString());
        // This also updates the public field, but without the per-mine pref write that
        // SetVangPerSecond adds.
        this.vangPerSecond=vangPerSecond*value;
        return this.vangPerSecond;
    }

    public double GetVangPerSecondOffline()
    {
        double vangPerSecond = 0;
        for (int i = 0; i < listRoom.Count; ++i)
        {
            RoomController roomCtrl = listRoom[i];
            if (roomCtrl != null)
            {
                vangPerSecond += roomCtrl.GetVangPerSecondOffline();
            }
        }
        // Unlike the online total, nothing is cached here and the field is left unchanged.
        float value = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.VALUE_OFFLINE);
        return vangPerSecond*value;
    }
   
    
    public int TotalPrison()
    {
        int total = 0;
        for (int i = 0; i < listRoom.Count; ++i)
        {
            RoomController roomCtrl = listRoom[i];
            if (roomCtrl != null)
            {
                total += roomCtrl.GetPrisoner();
            }
        }
        // Each call overwrites this mine's cached prisoner total.
        Constant.SetIntPref("total_prison" + mineID, total);
        return total;
    }


    /// <summary>
    /// Zeroes this mine's cached totals, then resets each room; the list itself is kept.
    /// </summary>
    public void _Reset()
    {
        vangPerSecond = 0;
        Constant.SetStringPref("vang_per_s" + mineID, "0");
        Constant.SetIntPref("total_prison" + mineID, 0);

        for (int i = 0; i < listRoom.Count; ++i)
        {
            RoomController roomCtrl = listRoom[i];
            if (roomCtrl != null )
            {
                roomCtrl._Reset();
            }
        }

    }

    /// <summary>
    /// Returns a fixed 100, whatever the rooms' state.
    /// </summary>
    public int UpdateTapDamage()
    {
        int tapDamage = 100;

        return tapDamage;
    }

    public void MoveToRoomIndex(int index)
    {
        // Motion is stopped and vertical scrolling is turned off, so drag and inertia cannot move
        // the content during the tween. OnEnableScroll turns scrolling back on after the same 0.5
        // seconds.
        ScrollRect scrollRect = GameManager.instance.listMineView[0].GetComponent<ScrollRect>();
        scrollRect.StopMovement();
        scrollRect.vertical = false;
        // The target Y is index × 263, so room 3 ends at 789. The tween ignores time scale.
        LeanTween.moveLocalY(this.transform.parent.gameObject, index*263 , .5f).setIgnoreTimeScale(true);
        Invoke("OnEnableScroll",.5f);
    }

    void OnEnableScroll()
    {
        ScrollRect scrollRect = GameManager.instance.listMineView[0].GetComponent<ScrollRect>();
        scrollRect.vertical = true;
    }
    public void MoveToTop()
    {
        ScrollRect scrollRect = GameManager.instance.listMineView[0].GetComponent<ScrollRect>();
        scrollRect.StopMovement();
        scrollRect.vertical = false;
        // Same sequence as MoveToRoomIndex, with a target Y of 0.
        LeanTween.moveLocalY(this.transform.parent.gameObject, 0 , .5f).setIgnoreTimeScale(true);
        Invoke("OnEnableScroll", .5f);
    }

    public void MoveToEnd()
    {
        // Walks back from the last room to the first unlocked one and scrolls by that room's own
        // index field. If every room is locked, nothing moves.
        for (int i = listRoom.Count-1; i >=0 ; --i)
        {
            if (!listRoom[i].IsLock())
            {
                MoveToRoomIndex(listRoom[i].index);
                break;
            }
        }
       
    }
}
