/*
 * Builds and saves one guardian job candidate. NewCandidate rolls a guardian type and level from
 * whichever is higher, the stored "MaxDay" preference or the current day, and stamps an expiry
 * thirty minutes ahead. ToJson and FromJson round-trip the whole object through JsonUtility, and
 * CheckTime reports whether that expiry has passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Firebase.Analytics;

[System.Serializable]
public class CandidateData
{
    public ManagerData aManager;
    public string startTime;
    public CandidateData()
    {
    }
    public static CandidateData NewCandidate()
    {
        CandidateData aCandidate = new CandidateData();
        int maxDay = Constant.GetIntPref("MaxDay", 0);
        if (maxDay < GameManager.instance.Day)
        {
            maxDay = GameManager.instance.Day;
        }
        KeyValuePair<ManagerData.TYPE, int> typeLevel = maxDay.GuardianApplyRandomGuardian();
        aCandidate.aManager = new ManagerData(typeLevel.Key, typeLevel.Value);
        // startTime holds the expiry rather than a start: now plus 1800 seconds, kept as text so
        // JsonUtility can serialize it.
        aCandidate.startTime = Constant.GetTimeNow().AddSeconds(Constant.CANDIDATE_LEAVE_TIME).ToString();
        return aCandidate;
    }

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }

    public static CandidateData FromJson(string data)
    {
        return JsonUtility.FromJson<CandidateData>(data);
    }

    public bool CheckTime()
    {
        var start = Convert.ToDateTime(startTime);
        var remaining = start - Constant.GetTimeNow();
        return remaining.TotalSeconds < 0;
    }
}
