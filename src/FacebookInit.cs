/*
 * Declares Unity's Awake and pause callbacks with empty bodies, so nothing runs.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookInit : MonoBehaviour
{
    void Awake()
    {
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }
}
