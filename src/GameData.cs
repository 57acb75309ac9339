/*
 * DataValue wraps the manager list in an object, because JsonUtility only serializes objects at
 * the top level, and sorts the list in place in one of four orders. GameData is a lazily created
 * shared instance that loads this list from the listManager pref on first access. Every add or
 * remove writes the whole list back right away and logs its size as a user property.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DataValue
{
    public List<ManagerData> listManager;

    /// <summary>
    /// MAX equals the number of real modes; Sort has no case for it and leaves the list as it is.
    /// </summary>
    public enum SORT_TYPE
    {
        LEVEL,
        RARE,
        STATUS,
        STAR,
        MAX = 4
    };


    public DataValue(List<ManagerData> plistManager)
    {
        listManager = plistManager;
    }

    public void Sort(SORT_TYPE type)
    {
        switch (type)
        {
            case SORT_TYPE.LEVEL:

                // List.Sort is not stable, so managers of equal level may change order between
                // sorts.
                listManager.Sort((p1, p2) =>
                {
                    int levelCompare = p1.level.CompareTo(p2.level);

                    return levelCompare;
                });
                break;
            case SORT_TYPE.STAR:

                // Orders by manage, then by level when manage values are equal.
                listManager.Sort((p1, p2) =>
                {
                    int compare = p1.manage.CompareTo(p2.manage);

                    if (compare == 0)
                    {
                        compare = p1.level.CompareTo(p2.level);
                    }

                    return compare;
                });
                break;




            case SORT_TYPE.RARE:
                listManager.Sort((p1, p2) =>
                {
                    int compare = p1.type.CompareTo(p2.type);

                    if (compare == 0)
                    {
                        compare = p1.level.CompareTo(p2.level);
                    }

                    return compare;
                });
                break;
            case SORT_TYPE.STATUS:
                listManager.Sort((p1, p2) =>
                {
                    // Negating the comparison gives descending roomIndex, so 3 comes before 1;
                    // ties are then ordered by ascending level.
                    int statusCompare = p1.roomIndex.CompareTo(p2.roomIndex);

                    statusCompare *= -1;
                    if (statusCompare == 0)
                    {
                        statusCompare = p1.level.CompareTo(p2.level);
                    }

                    return statusCompare;
                });
                break;



        }
    }

    public static DataValue FromJson(string data)
    {
        return JsonUtility.FromJson<DataValue>(data);
    }
    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }
}

public class GameData
{
    private static GameData _instance;
    public DataValue listManagerData;
    public List<ManagerData> listcandidate;
    public RandomName randomName;

    public GameData()
    {
        randomName = new RandomName();
    }
    public static GameData GetInstance()
    {
        if (_instance == null)
        {
            // Load runs only on the first call; later calls return the same object.
            _instance = new GameData();
            _instance.Load();
        }

        return _instance;
    }




    public void SaveManager()
    {
        string json = listManagerData.ToJson();
        Constant.SetStringPref("listManager", json);
        Constant.LogUserProperty("total_guardian", listManagerData.listManager.Count.ToString());


    }

    public bool CanHireManager()
    {
        // A list already at the maximum slot count returns false.
        if (listManagerData.listManager.Count < PopupManager.GetMaxManagerSlot())
            return true;
        return false;

    }
    public void AddaManager(ManagerData aManager)
    {
        listManagerData.listManager.Add(aManager);
        SaveManager();
    }

    public void RemoveaManager(ManagerData aManager)
    {
        // Remove uses ManagerData's equality; if nothing matches, the list stays as it was but is
        // still saved.
        listManagerData.listManager.Remove(aManager);

        SaveManager();
    }

    void Load()
    {
        LoadListManager();
    }
    public void LoadListManager()
    {
        listManagerData = null;
        string json = Constant.GetStringPref("listManager", string.Empty);
        // An empty pref means nothing was saved yet, so the list starts empty.
        if (json.Equals(string.Empty))
        {
            listManagerData = new DataValue(new List<ManagerData>());
        }
        else
        {
            listManagerData = DataValue.FromJson(json);
        }
    }

}
