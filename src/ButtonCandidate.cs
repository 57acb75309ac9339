/*
 * A recruit button that shows a notice and up to three icons for new manager candidates. Read
 * loads the saved candidate slots, three plus any added through recuirt_slot, and the time of the
 * last new candidate. Check repeats every two seconds while the object is active and adds one
 * candidate per three hours since that time to the saved ones. The whole button stays hidden until
 * the manager tutorial is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ButtonCandidate : MonoBehaviour
{
    public GameObject noti;
    public Transform listRecuirt;
    DateTime timeSpawn;

    int maxSlot;
    List<CandidateData> listData;

    void Start()
    {
        var isManagerTut = Constant.GetBoolPref("manager_tut", false);
        if (!isManagerTut)
        {            
            gameObject.SetActive(false);
            return;
        }
        CheckData();
    }

    private void OnEnable()
    {
        var isManagerTut = Constant.GetBoolPref("manager_tut", false);
        if (isManagerTut) StartCoroutine(Check());
    }

    public void CheckData()
    {
        if (listData == null)
        {
            listData = new List<CandidateData>();
        }
        else
        {
            listData.Clear();
        }

        Read();
    }

    public void Read()
    {
        maxSlot = 3;
        maxSlot += Constant.GetIntPref("recuirt_slot", 0);
        for (int i = 0; i < maxSlot; i++)
        {
            string data = Constant.GetStringPref("Slot" + i, string.Empty);
            if (!data.Equals(string.Empty))
            {
                CandidateData candidate = CandidateData.FromJson(data);
                // Only slots whose CheckTime returns false are counted.
                if (!candidate.CheckTime()) listData.Add(candidate);
            }
        }

        string dates = Constant.GetStringPref("timeNew", string.Empty);
        if (dates.Equals(string.Empty))
        {
            timeSpawn = Constant.GetTimeNow();
        }
        else
        {
            this.timeSpawn = Convert.ToDateTime(dates);
        }
    }

    IEnumerator Check()
    {
        // OnEnable runs before Start, so on the first pass the list can still be empty.
        if (listData == null)
        {
            listData = new List<CandidateData>();
        }

        string dates = Constant.GetStringPref("timeNew", string.Empty);
        if (dates.Equals(string.Empty))
        {
            timeSpawn = Constant.GetTimeNow();
            // The time is saved here so the three-hour count starts from the first check.
            Constant.SetStringPref("timeNew", timeSpawn.ToString());
        }
        else
        {
            this.timeSpawn = Convert.ToDateTime(dates);
        }
        var elapsed = Constant.GetTimeNow() - timeSpawn;
        // One candidate per 10800 seconds: 2 hours gives 0.67, and with one saved candidate the
        // total is 1.67.
        var candidateCount = (float)elapsed.TotalSeconds / Constant.CANDIDATE_TIME;
        candidateCount += listData.Count;

        noti.SetActive(candidateCount > 0);
        listRecuirt.gameObject.SetActive(candidateCount > 0);

        for (int i = 0; i < 3; i++)
        {
            // Icons turn on from the last child backward, so 1.67 shows children 2 and 1.
            listRecuirt.GetChild(2-i).gameObject.SetActive(i<candidateCount);
        }

        yield return new WaitForSeconds(2);
        // Starts a fresh coroutine every two seconds; Unity stops it when the object is disabled,
        // and OnEnable starts it again.
        StartCoroutine(Check());
    }
}
