/*
 * Holds game settings from Firebase Remote Config: five scalar settings plus a list of config
 * strings keyed by type name. Start clears stored entries for the list keys and loads the scalars
 * last saved in PlayerPrefs. Once Firebase dependencies check out, it registers those values as
 * Remote Config defaults and fetches. Each fetch completion activates the values, copies them into
 * the fields and the list, and saves the scalars for the next launch; after a successful fetch it
 * also raises OnFetchDone. Other code reads the results through the fields, GetDataByID or
 * GetValue.
 */
using Firebase;
using Firebase.Messaging;
using Firebase.RemoteConfig;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class RemoteConfigController : MonoBehaviour
{
    /// <summary>
    /// Set by Start, or created on demand by GetInstance.
    /// </summary>
    private static RemoteConfigController instance;
    /// <summary>
    /// Becomes true when a fetch completes without being cancelled or faulted.
    /// </summary>
    [HideInInspector]public bool IsFetch;
    [HideInInspector]public int _BonusType;
    [HideInInspector]public int _GunDamage;
    [HideInInspector]public int _VersionCode;
    [HideInInspector]public bool _NotSpend;
    [HideInInspector]public bool _BarrierUnlock;

    public static System.Action OnFetchDone;
    /// <summary>
    /// Keys are config type names; values start empty and are filled with Remote Config strings
    /// after each fetch.
    /// </summary>
    public List<KeyValuePair<string, string>> ListRemoteConfigData = new List<KeyValuePair<string, string>>();
    public static RemoteConfigController GetInstance()
    {
        // When called before any Start, this creates a bare GameObject with the component; Start
        // later assigns instance again.
        if (instance == null)
        {
            instance = new GameObject().AddComponent<RemoteConfigController>();
        }
        return instance;
    }

    private void Start()
    {
        instance = this;

        ListRemoteConfigData.Add(new KeyValuePair<string, string>
            (typeof(DALVEREX_GeneratorConfig).ToString(), string.Empty));
        ListRemoteConfigData.Add(new KeyValuePair<string, string>
            (typeof(DALVEREX_MineUnlockConfig).ToString(), string.Empty));
        ListRemoteConfigData.Add(new KeyValuePair<string, string>
            (typeof(DALVEREX_IndivMultiGen).ToString(), string.Empty));
        ListRemoteConfigData.Add(new KeyValuePair<string, string>
            (typeof(DALVEREX_GuardianDayEventReward).ToString(), string.Empty));
        ListRemoteConfigData.Add(new KeyValuePair<string, string>
            (typeof(DALVEREX_GuardianApplyPiority).ToString(), string.Empty));
        ListRemoteConfigData.Add(new KeyValuePair<string, string>
            (typeof(AbilityConfigGuardian).ToString(), string.Empty));
        ListRemoteConfigData.Add(new KeyValuePair<string, string>
            (typeof(DALVEREX_MissionData).ToString(), string.Empty));
        ListRemoteConfigData.Add(new KeyValuePair<string, string>
            (typeof(DALVEREX_AdsLimitedData).ToString(), string.Empty));
        ListRemoteConfigData.Add(new KeyValuePair<string, string>
            (typeof(DALVEREX_BaseData).ToString(), string.Empty));
        ListRemoteConfigData.Add(new KeyValuePair<string, string>
            (typeof(DALVEREX_GameSetting).ToString(), string.Empty));
        ListRemoteConfigData.Add(new KeyValuePair<string, string>
            (typeof(DALVEREX_NoelEvent).ToString(), string.Empty));

        // Removes any PlayerPrefs entry stored under the config type keys, so these strings come
        // only from Remote Config.
        for (int i = 0; i < ListRemoteConfigData.Count; i++)
        {
            if (PlayerPrefs.HasKey(ListRemoteConfigData[i].Key))
            {
                PlayerPrefs.DeleteKey(ListRemoteConfigData[i].Key);
            }
        }
        PlayerPrefs.Save();
        LoadDefaultValue();

        // The continuation is scheduled on the current synchronization context, so InitData and
        // the messaging hookups run on Unity's main thread.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                print("google rc going to sync");
                InitData();

                //Lấy token firebase
                FirebaseMessaging.TokenReceived += OnTokenReceived;
                //Nhận thông báo remote
                FirebaseMessaging.MessageReceived += OnMessageReceived;
            }
            else
            {
                UnityEngine.Debug.LogError(System.String.Format(
                  "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                print("google rc failed");
                // Firebase Unity SDK is not safe to use here.
            }
        }, TaskScheduler.FromCurrentSynchronizationContext());

        // Keeps the controller alive across scene loads so the fetch callbacks and the singleton
        // survive.
        DontDestroyOnLoad(gameObject);
    }
    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("Received Registration Token");
    }
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Received a new message from: " + e.Message.From);
    }

    void InitData()
    {
        // The defaults are the current field values (saved ones or the built-in fallbacks) plus an
        // empty string for each config key, so these values still apply when a fetch fails.
        Dictionary<string, object> dic = new Dictionary<string, object>();

        dic.Add("bonus_type", _BonusType);
        dic.Add("gun_damage", _GunDamage);
        dic.Add("not_spend", _NotSpend);
        dic.Add("barrier", _BarrierUnlock);
        dic.Add("version_code", _VersionCode);

        for (int i = 0; i < ListRemoteConfigData.Count; i++)
        {
            dic.Add(ListRemoteConfigData[i].Key, ListRemoteConfigData[i].Value);
        }

        FirebaseRemoteConfig.SetDefaults(dic);
        print("RC fetch");
        Fetch();
    }

    public void Fetch()
    {
        ConfigSettings settings = FirebaseRemoteConfig.Settings;
        // Developer mode with a zero cache expiration asks the backend for fresh values on every
        // Fetch call.
        settings.IsDeveloperMode = true;
        FirebaseRemoteConfig.Settings = settings;
        System.Threading.Tasks.Task fetchTask = FirebaseRemoteConfig.FetchAsync(
            TimeSpan.Zero);
        fetchTask.ContinueWith(task => {
            if (task.IsCanceled || task.IsFaulted)
            {
                Debug.Log("Fetch failed");
            }
            else
            {
                Debug.Log("Fetch completed");
                IsFetch = true;
            }
            // Activation and RefrectProperties also run after a failed fetch, so the fields are
            // rewritten from whatever values are active; OnFetchDone fires only when IsFetch is
            // true.
            FirebaseRemoteConfig.ActivateFetched();
            RefrectProperties();

            if (IsFetch && OnFetchDone != null)
            {
                OnFetchDone();
            }
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }
    public static ConfigValue GetValue(string key)
    {
        return FirebaseRemoteConfig.GetValue(key);
    }

    void RefrectProperties()
    {
        // Numeric values are read as doubles and cast to int, which drops any fraction: 12.9
        // becomes 12.
        _BonusType = (int)FirebaseRemoteConfig.GetValue("bonus_type").DoubleValue;
        _GunDamage = (int)FirebaseRemoteConfig.GetValue("gun_damage").DoubleValue;
        _VersionCode = (int)FirebaseRemoteConfig.GetValue("version_code").DoubleValue;
        _NotSpend = FirebaseRemoteConfig.GetValue("not_spend").BooleanValue;
        _BarrierUnlock = FirebaseRemoteConfig.GetValue("barrier").BooleanValue;

        for (int i = 0; i < ListRemoteConfigData.Count; i++)
        {
            ListRemoteConfigData[i] = new KeyValuePair<string, string>(ListRemoteConfigData[i].Key,
                FirebaseRemoteConfig.GetValue(ListRemoteConfigData[i].Key).StringValue);
        }
        // Persists the scalars so LoadDefaultValue can use them on the next launch; the list
        // strings are not kept in PlayerPrefs.
        SaveDefaultValue();
    }

    void LoadDefaultValue()
    {
        // Fallbacks when nothing was saved are bonus_type 0, gun_damage 10, version_code
        // Constant.VERSION_CODE, and both flags false; the flags are stored as 1 or 0.
        _BonusType = PlayerPrefs.GetInt("bonus_type", 0);
        _GunDamage = PlayerPrefs.GetInt("gun_damage", 10);
        _VersionCode = PlayerPrefs.GetInt("version_code", Constant.VERSION_CODE);
        _NotSpend = PlayerPrefs.GetInt("not_spend", 0) > 0 ? true : false;
        _BarrierUnlock = PlayerPrefs.GetInt("barrier", 0) > 0 ? true : false;

        for (int i = 0; i < ListRemoteConfigData.Count; i++)
        {
            if (PlayerPrefs.HasKey(ListRemoteConfigData[i].Key))
            {
                PlayerPrefs.DeleteKey(ListRemoteConfigData[i].Key);
            }

            ListRemoteConfigData[i] = new KeyValuePair<string, string>(ListRemoteConfigData[i].Key, string.Empty);
        }
    }

    void SaveDefaultValue()
    {
        PlayerPrefs.SetInt("bonus_type", _BonusType);
        PlayerPrefs.SetInt("gun_damage", _GunDamage);
        PlayerPrefs.SetInt("version_code", _VersionCode);
        PlayerPrefs.SetInt("not_spend", _NotSpend ? 1 : 0);
        PlayerPrefs.SetInt("barrier", _BarrierUnlock ? 1 : 0);

        for (int i = 0; i < ListRemoteConfigData.Count; i++)
        {
            if (PlayerPrefs.HasKey(ListRemoteConfigData[i].Key))
            {
                PlayerPrefs.DeleteKey(ListRemoteConfigData[i].Key);
            }
        }

        PlayerPrefs.Save();
    }

    public string GetDataByID(string id)
    {
        // An unknown id matches no entry, so Find returns the default pair and the result is null.
        return ListRemoteConfigData.Find(x => x.Key == id).Value;
    }
}
