/*
 * Collects game progress from prefs and game singletons into serializable arrays and fields, then
 * writes it as JSON to a file. LoadData does the reverse and writes the fields back into prefs.
 * Its arrays must already be filled, either by GetSaveData or by FromJson. The sizes are fixed at
 * 64 rooms, 12 barriers, 5 mines and 5 event days; only the mission arrays follow the current
 * mission list.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class SaveGameData
{
    public int[] roomLevel;
    public int[] roomUpgrade;
    public bool[] roomUnlock;
    public int[] resetLevel;
    public bool[] barrierUnlock;
    public bool[] mineUnlock;
    public bool[] missionClaim;
    public double[] missionProcess;
    public int[] eventDay;

    public bool isDogPack;
    public bool isAutoPack;
    public bool isStartPack;
    public bool isAdvancePack;
    public bool isSantaPack;
    public string listManagerData;
    public double vangValue;
    public int tienValue;
    public double huyChuongValue;
    public int freeSlot;
    public int buySlot;
    public int recuirtSlot;
    public string GetSaveData()
    {
        // The arrays are reallocated on every save, so the mission arrays always match the current
        // mission list length.
        roomLevel = new int[64];
        roomUpgrade = new int[64];
        roomUnlock = new bool[64];
        mineUnlock = new bool[5];
        missionClaim = new bool[DALVEREX_BaseGameData.Instance.listMissionData.Count];
        missionProcess = new double[DALVEREX_BaseGameData.Instance.listMissionData.Count];

        for (int i = 0; i < missionClaim.Length; i++)
        {
            missionClaim[i] = MissionData.IsClaim(DALVEREX_BaseGameData.Instance.listMissionData[i].id);
            missionProcess[i] = MissionData.GetProcess(DALVEREX_BaseGameData.Instance.listMissionData[i].id);
        }

            

        for (int i = 0; i < 64; i++)
        {
            // Rooms never upgraded fall back to 1 for the upgrade time and 0 for the level.
            roomUpgrade[i] = Constant.GetIntPref("RoomUpgradeTime_" + i, 1);
            roomLevel[i] = Constant.GetIntPref("RoomLevelUpgrade_" + i, 0);
            roomUnlock[i] = RoomController.IsUnlock(i);
        }

        barrierUnlock = new bool[12];
        for (int i = 0; i < 12; i++)
        {
            // Flat index i maps to group i / 3 and position i % 3; for example, 7 maps to (2, 1).
            barrierUnlock[i] = Barrier.GetStatus(i / 3, i % 3);
        }

        // One entry per skill type, from 0 up to but not including MAX.
        resetLevel = new int[(int)Constant.SKILL_TYPE.MAX];
        for (int i = 0; i < resetLevel.Length; i++)
        {
            resetLevel[i] = Constant.GetSkill_CurrentUpgradeTime((Constant.SKILL_TYPE)i);
        }

        for (int i = 0; i < 5; i++)
        {
            mineUnlock[i] = Constant.GetBoolPref("mine_unlock" + i, false);
        }


        //PackDog
        isDogPack = GameManager.instance.isDogPack;

        isAutoPack = GameManager.instance.isAutoPack;
        isStartPack = GameManager.instance.isStartPack;
        isAdvancePack = GameManager.instance.isAdvancePack;
        isSantaPack = GameManager.instance.isSantaPack;


        // The manager list is kept as a raw JSON string, so it ends up as an escaped string inside
        // this JSON.
        listManagerData = Constant.GetStringPref("listManager", string.Empty);

        vangValue = VangManager.GetInstance().GetVang();
        tienValue = VangManager.GetInstance().TotalTien;
        huyChuongValue = VangManager.GetInstance().TotalHuyChuong;

        //gem slot
        freeSlot = Constant.GetIntPref("free_slot", 0);
        buySlot = Constant.GetIntPref("buy_slot", 0);
        recuirtSlot = Constant.GetIntPref("recuirt_slot", 0);


        //Event
        eventDay = new int[5];
        for (int i = 0; i < 5; i++)
            eventDay[i] = Constant.GetIntPref("EventDay" + i, 1);

        // JsonUtility serializes the public fields filled above.
        return ToJson();
    }
    public void SaveData()
    {
        string saveData = GetSaveData();
        WriteString("save1.txt", saveData);
    }

    private static void WriteString(string fileName, string data)
    {
        // The relative path is resolved against the process working directory.
        string path = "Assets/Resources/" + fileName;

        //Delete old file if it exists
        if (File.Exists(path))
        {
            // Deleting first means the appending writer creates a new file holding only this data
            // plus a newline.
            File.Delete(path);
        }

        //Write your file
        StreamWriter sw =
           new StreamWriter(path, true); //true means that we are appending to the file

        sw.WriteLine(data);
        sw.Close();
        Debug.Log("Done Writing");
    }

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }

    public static SaveGameData FromJson(string data)
    {
        return JsonUtility.FromJson<SaveGameData>(data);
    }

    public void LoadData()
    {
        for (int i = 0; i < 64; i++)
        {
            Constant.SetIntPref("RoomUpgradeTime_" + i, roomUpgrade[i]);

            Constant.SetIntPref("RoomLevelUpgrade_" + i, roomLevel[i]);

            Constant.SetBoolPref("IsUnLock" + i, roomUnlock[i]);
            // RoomState is rebuilt from the unlock flag alone: NORMAL when unlocked, LOCK
            // otherwise.
            if (roomUnlock[i])
                Constant.SetIntPref("RoomState" + i, (int)RoomController.ROOM_STATE.NORMAL);
            else
                Constant.SetIntPref("RoomState" + i, (int)RoomController.ROOM_STATE.LOCK);
        }

        for (int i = 0; i < 12; i++)
        {
            // For i = 7 the key is "barrier_status1_2", storing 3 when unlocked and 0 otherwise.
            Constant.SetIntPref("barrier_status" + i % 3 + "_" + i / 3, barrierUnlock[i] ? 3 : 0);
        }

        // Bounded by both lengths, so missions are matched by position and only the shared range
        // is restored.
        for (int i = 0; i < missionClaim.Length && i < DALVEREX_BaseGameData.Instance.listMissionData.Count; i++)
        {
            Constant.SetBoolPref("isClaim_" + DALVEREX_BaseGameData.Instance.listMissionData[i].id, missionClaim[i]);
            MissionData.SetProcess(DALVEREX_BaseGameData.Instance.listMissionData[i].id, missionProcess[i]);
        }

        // If resetLevel is null, a zero-filled array is used, which writes 0 for every skill.
        if (resetLevel == null)
            resetLevel = new int[(int)Constant.SKILL_TYPE.MAX];
        for (int i = 0; i < resetLevel.Length; i++)
        {
            Constant.SetSkill_CurrentUpgradeTime((Constant.SKILL_TYPE)i, resetLevel[i]);
        }

        for (int i = 0; i < 5; i++)
        {
            Constant.SetBoolPref("mine_unlock" + i, mineUnlock[i]);
        }

        Constant.SetBoolPref("dog_pack", isDogPack);
        Constant.SetBoolPref("start_pack", isStartPack);
        Constant.SetBoolPref("advance_pack", isAdvancePack);

        Constant.SetBoolPref("auto_pack", isAutoPack);

        Constant.SetStringPref("listManager", listManagerData);


        // The two double values are stored as strings, while the int value uses an int pref.
        Constant.SetStringPref("TotalVang", vangValue.ToString());
        vangValue= VangManager.GetInstance().GetVang();

        Constant.SetIntPref("TotalTien", tienValue);
        Constant.SetStringPref("TotalHuyChuong", huyChuongValue.ToString());


        //slot
        Constant.SetIntPref("free_slot",freeSlot);
        Constant.SetIntPref("buy_slot", buySlot);
        Constant.SetIntPref("recuirt_slot", recuirtSlot);


        // eventDay needs at least five entries here, which GetSaveData always allocates.
        for (int i = 0; i < 5; i++)
            Constant.SetIntPref("EventDay" + i, eventDay[i]);
    }
}
