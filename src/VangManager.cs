/*
 * Holds the totalVang, TotalHuyChuong and TotalTien counters, reloads them from prefs in Awake and
 * announces changes through static Actions. A self-restarting coroutine adds vangPerSec to
 * totalVang and totalThuNhap every second. When the amount changed since the last tick, it fires
 * OnVangChanged and saves, so other changes to totalVang reach prefs on that tick rather than at
 * once.
 */
using System.Collections;
using UnityEngine;
using System;

public class VangManager : MonoBehaviour {
    
    /// <summary>
    /// Set in Awake; GetInstance creates a GameObject with one if none has woken yet.
    /// </summary>
    private static VangManager _instance;
    public static Action OnVangChanged;
    public static Action OnHuyChuongChanged;
    public static Action OnTienChanged;

    private double totalVang;
    private double lastVang;
    private double totalThuNhap;
    private double allHuyChuong;
    private double vangPerSec;
    /// <summary>
    /// Starts at -1, so the value assigned in Awake counts as a change unless it is -1, which fires
    /// OnTienChanged and rewrites the pref.
    /// </summary>
    int totalTien = -1;
    public int TotalTien {
        get {
            return totalTien;
        }
        set {
            if (totalTien != value) {
                totalTien = value;
                if (OnTienChanged != null)
                    OnTienChanged();
                Constant.SetIntPref("TotalTien", totalTien);
            }
        }
    }
    public double TotalProfit 
    {
        get
        {
            return totalThuNhap;
        }
    }
    double totalHuyChuong = -1;
    public double TotalHuyChuong {
        get {
            return totalHuyChuong;
        }
        set {
            if (totalHuyChuong != value) {
                // Only a rise adds to the lifetime allHuyChuong: going from 10 to 15 adds 5, while
                // going from 15 to 3 leaves it unchanged.
                if (totalHuyChuong < value) {
                    allHuyChuong += value - totalHuyChuong;
                    Constant.SetStringPref("AllHuyChuong", allHuyChuong.ToString());
                }
                totalHuyChuong = value;
                if (OnHuyChuongChanged != null)
                    OnHuyChuongChanged();
                Constant.SetStringPref("TotalHuyChuong", totalHuyChuong.ToString());
            }
        }
    }
    public double AllHuyChuong {
        get {
            return allHuyChuong;
        }
    }
    void Awake() {
        _instance = this;
        // The double counters are kept as strings, and a fresh save starts totalVang at 75.
        string vang = Constant.GetStringPref("TotalVang", "75");
        string profit = Constant.GetStringPref("TotalProfit", "0");
        totalHuyChuong = Convert.ToDouble(Constant.GetStringPref("TotalHuyChuong", "0"));
        allHuyChuong = Convert.ToDouble(Constant.GetStringPref("AllHuyChuong", "0"));
        TotalTien = Constant.GetIntPref("TotalTien", 0);

        totalVang = Convert.ToDouble(vang);
        totalThuNhap = Convert.ToDouble(profit);
    }

    void Start () {
        // StartCoroutine runs ChangeCount up to its first yield at once, so the first tick adds
        // vangPerSec while it is still 0, and the real rate applies from the next second.
        StartCoroutine(ChangeCount());
        UpdateVangPerSecond();
	}

    public void UpdateVangPerSecond() {
        vangPerSec = GameManager.UpdateVangPerSecond();
    }

    public void ResetVang() {
        // Keeps a tenth, so 1000 becomes 100; totalThuNhap is untouched.
        totalVang = totalVang * 0.1f;
        vangPerSec = GameManager.UpdateVangPerSecond();
        if (OnVangChanged != null)
            OnVangChanged();
        SaveVang();
    }
    /// <summary>
    /// WaitForSeconds counts scaled time, so income stops while timeScale is 0. Each pass starts a
    /// fresh coroutine instead of looping.
    /// </summary>
    IEnumerator ChangeCount()
    {
        AddVang(vangPerSec);
        if (lastVang != totalVang) {
            lastVang = totalVang;
            if (OnVangChanged != null)
                OnVangChanged();
            SaveVang();
        }        
        yield return new WaitForSeconds(1);
        StartCoroutine(ChangeCount());
    }

    public static VangManager GetInstance()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject();
            go.name = "VangManager";
            _instance = go.AddComponent<VangManager>();
        }
        return _instance;
    }

    /// <summary>
    /// Raises no event; the next tick notices the change, fires OnVangChanged and saves.
    /// </summary>
    public void AddVang(double value) {
        totalVang += value;
        totalThuNhap += value;
    }
    public void AddVangInstance(double value) {
        totalVang += value;
        totalThuNhap += value;
        if (OnVangChanged != null)
            OnVangChanged();
    }
    /// <summary>
    /// Spends only when the full amount is available, and leaves totalVang unchanged on false.
    /// totalThuNhap is not reduced, and the save waits for the next tick.
    /// </summary>
    public bool SpendVang(double value) {
        if (totalVang >= value) {
            totalVang -= value;
            if (OnVangChanged != null)
                OnVangChanged();
            return true;
        }
        else {
            return false;
        }
    }
    public double GetVang() {
        return totalVang;
    }
    public void SaveVang() {
        Constant.SetStringPref("TotalVang", totalVang.ToString());
        Constant.SetStringPref("TotalProfit", totalThuNhap.ToString());
    }

    // Update is called once per frame
    void Update () {
		
	}
}
