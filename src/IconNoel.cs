/*
 * Decides whether the seasonal event icon shows, caching the answer in PopupNoel.eventAvaiable and
 * a saved pref. With internet, it compares the current time with a fixed cutoff. Once that time is
 * past, the pref is saved as false and the icon stays hidden on later launches.
 */
using System;
using UnityEngine;

public class IconNoel : MonoBehaviour
{
    void Start()
    {
        PopupNoel.eventAvaiable = Constant.GetBoolPref("eventAvaiable", true);
        if (PopupNoel.eventAvaiable && !GameManager.instance.isSantaPack)
        {
            // Without internet, the object keeps its current active state and the flag keeps the
            // saved value.
            if (TimeController.GetInstance().hasInternet)
            {
                DateTime dt = new DateTime(636831935990000000);
                DateTime dr = TimeController.GetInstance().GetCurrentTime();
                if (DateTime.Compare(dt, dr) >= 0)
                {
                    this.gameObject.SetActive(true);
                    PopupNoel.eventAvaiable = true;
                } else
                {
                    PopupNoel.eventAvaiable = false;
                    Constant.SetBoolPref("eventAvaiable", false);
                    this.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
