/*
 * Fetches server time once and tracks the current time and the time left until the next local
 * midnight. It adds the real seconds elapsed since the fetch. Listeners on OnInternetCollected run
 * after a successful fetch. A failed fetch is retried when the app resumes.
 */
using UnityEngine;
using System.Collections;
using System;

public class TimeController:MonoBehaviour
{
    private static TimeController _instance;

    public bool hasInternet;

    public static Action OnInternetCollected;

    public string curTime;

    public DateTime systemTime;
    public float timeStartSecond;

    /// <summary>
    /// Creates a new GameObject host on first use. Its Start then begins the time request.
    /// </summary>
    public static TimeController GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameObject().AddComponent<TimeController>();
        }
        return _instance;
    }

    void Start()
    {
        StartCoroutine(RequestTime());
    }

    public DateTime GetCurrentTime()
    {
        // Until a fetch succeeds, systemTime is default(DateTime) and timeStartSecond is 0, so
        // this counts from DateTime's minimum.
        return systemTime.AddSeconds(Time.realtimeSinceStartup - timeStartSecond);
    }

    public TimeSpan GetNextDayTime()
    {
        DateTime now = systemTime.AddSeconds(Time.realtimeSinceStartup - timeStartSecond);
        // At 15:20:10, subtracting 15:20:10 gives midnight, and adding a day gives the next
        // midnight, so the result is 8:39:50.
        DateTime nextMidnight = now.Subtract(new TimeSpan(now.Hour, now.Minute, now.Second)).AddDays(1);
        return nextMidnight - now;
    }

    public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
        DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        // Local time makes the next-day boundary local midnight.
        dateTime = dateTime.AddSeconds(unixTimeStamp).ToLocalTime();
        return dateTime;
    }

    private IEnumerator RequestTime()
    {
        WWWForm form = new WWWForm();
        WWW www = new WWW("http://mega.lantenia.example/index.php?index=get_time", form);

        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            curTime = www.text;

            // The response must be numeric seconds since the Unix epoch, or Double.Parse throws.
            systemTime = UnixTimeStampToDateTime(Double.Parse(curTime));

            timeStartSecond = Time.realtimeSinceStartup;

            hasInternet = true;

            if (OnInternetCollected != null)
            {
                OnInternetCollected();
            }

        }
        www.Dispose();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // On resume, it requests again only if no fetch has succeeded yet.
        if (!pauseStatus)
        {
            if (!hasInternet)
            {
                StartCoroutine(RequestTime());
            }
        }
    }
}
