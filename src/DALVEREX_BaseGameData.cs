/*
 * Holds the game's tunable configuration in one persistent scene object and lets remote config
 * replace it at runtime. On Awake the first instance keeps itself across scenes, builds the
 * guardian weighting list with InitialData, then starts a coroutine that waits three seconds,
 * swaps in each config type the remote service returned, and rebuilds that list again.
 * GuardianApplyRandomGuardian and DayRewardGuardianFrequent draw weighted guardians from the
 * rebuilt list. XMLOp supplies three things: the XML file round trip used by the editor menu
 * commands, the XML-to-JSON export for A/B configs, and the JSON lookup, keyed by each config
 * type's name, that the coroutine relies on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class DALVEREX_BaseGameData : MonoBehaviour
{
    [Header("Generator")]
    public List<DALVEREX_GeneratorConfig> generatorConfigList;

    [Header("Mine")]
    public List<DALVEREX_MineUnlockConfig> mineUnlockConfig;
    [Header("MoneyOff")]
    public List<DALVEREX_IndivMultiGen> indivMultiGenList;

    [Header("Base data")]
    public DALVEREX_BaseData baseData;
    public DALVEREX_GameSetting gameSetting;
    [Header("GuardianApply")]
    public List<DALVEREX_GuardianDayEventReward> listGuardianDayEvent;
    public List<DALVEREX_GuardianApplyPiority> listGuardianApplyPriority;
    /// <summary>
    /// Rebuilt by InitialData from listGuardianApplyPriority. GuardianApplyRandomGuardian reads it
    /// and expects entries in ascending dayUnlock order.
    /// </summary>
    List<DALVEREX_GuardianApplyPiority> listValidateGuarianApplyPriority;
    /// <summary>
    /// Scratch pool reused by each draw. It holds one copy of an entry per point of priority.
    /// </summary>
    List<DALVEREX_GuardianApplyPiority> listRandomGuardianApply;
    public List<AbilityConfigGuardian> listAbilitiesConfigGuardian;
    
    [Header("Mission")]
    public List<DALVEREX_MissionData> listMissionData;

    [Header("Ads limited")]
    public List<DALVEREX_AdsLimitedData> adsLimitedData;

    [Header("Mikasa event")]
    public DALVEREX_NoelEvent noelEventData;

    /// <summary>
    /// Cached singleton. It is set by the first Awake, or filled lazily by Instance.
    /// </summary>
    static DALVEREX_BaseGameData _instance;
    public enum ConditionType
    {
        UNLOCK_BARRIER,
        UNLOCK_ROOM,
        UPGRADE_ROOM,
        COIN_VELOCITY,
        COLLECT_MINE_COIN,
        COLLECT_HAPPY_COIN,
        ACTIVE_BOOST,
        ACTIVE_BOOST_GUARDIAN,
        FEED_PRISONER,
        RECRUIT,
        GUARDIAN_LEVEL,
        EQUIP_GUARDIAN,
        HELP_GUARDIAN,
        FIGHT_MONSTER,
        BUILD_CITY,
        BUILD_HOUSE,
        RESET_MINE,
        FIGHT_BOSS,
        KILL_MONSTER,
        UNLOCK_MINE

    }
    public enum TypeReward
    {
        Gem,
        Coin,
        Box,
        Rate_guardian_2_star,
        Rate_guardian_3_star,
        Rate_guardian_4_star,
        Epic_guardian_4_star,
        Epic_guardian_5_star,
        Slot,
        Medal
    }
    public enum TypeSlotGuardian
    {
        FREE,
        ADS,
        GEM
    }
    public enum MissionType
    {
        MAIN_STORY,
        MAIN_SUB_STORY,
        ACHIVEMENT,
        DAILY_MISSION
    }

    //--------- for ADS Special    
    public enum TypeADSPosition
    {
        RECRUIT_SYSTEM,
        FREE_GEM,
        TRY_GUN,
        TRY_DOG,
        DAILY_REWARD,
        UNLOCK_BARRIER,
    }

    public static DALVEREX_BaseGameData Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            // Falls back to a scene search when Awake has not yet run. The result is null if no
            // such object exists.
            _instance = FindObjectOfType<DALVEREX_BaseGameData>();
            return _instance;
        }
    }
    private void Awake()
    {
        // A duplicate, such as one in a scene loaded later, destroys its whole GameObject so only
        // the first instance survives.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = this;
            // InitialData runs first so the guardian lists exist from the Inspector values before
            // the remote values arrive. The coroutine calls it again after replacing them.
            InitialData();
            StartCoroutine(RemoteConfigLoadData());
            DontDestroyOnLoad(this.gameObject);
        }
    }

    //----------- for guardian
    public KeyValuePair<ManagerData.TYPE, int> GuardianApplyRandomGuardian(int dayAchive)
    {
        // Builds a weighted pool: each unlocked entry is added as many times as its priority, so
        // the uniform pick below favours higher priorities. Example: A (priority 3, dayUnlock 0)
        // and B (priority 1, dayUnlock 5) at dayAchive 5 give [A,A,A,B], so A wins three draws in
        // four.
        listRandomGuardianApply.Clear();
        for (int i = 0; i < listValidateGuarianApplyPriority.Count; i++)
        {
            if (dayAchive >= listValidateGuarianApplyPriority[i].dayUnlock)
            {
                for (int j = 0; j < listValidateGuarianApplyPriority[i].priority; j++)
                {
                    listRandomGuardianApply.Add(listValidateGuarianApplyPriority[i]);                  
                }
            }
            else
            {
                // Stops at the first locked entry, so entries after it are never considered even
                // if their dayUnlock is lower.
                break;
            }
        }
        // When nothing qualifies, because no entry is unlocked yet or the unlocked entries all
        // have priority zero, the first entry is the fallback.
        if (listRandomGuardianApply.Count == 0)
        {
            listRandomGuardianApply.Add(listValidateGuarianApplyPriority[0]);
        }
        // The integer overload of Random.Range excludes the upper bound, so every pool index is
        // reachable.
        DALVEREX_GuardianApplyPiority guardianApplyPiority = listRandomGuardianApply[UnityEngine.Random.Range(0, listRandomGuardianApply.Count)];
        return new KeyValuePair<ManagerData.TYPE, int>(guardianApplyPiority.typeManager, guardianApplyPiority.tier);
    }

    public bool DayRewardGuardianFrequent(out KeyValuePair<ManagerData.TYPE, int> guardian, int dayPassed)
    {
        // Succeeds only on days divisible by five (including day 0) and when the roll in 0..99 is
        // 30 or lower, which is 31 of 100 outcomes. Example: dayPassed 10 with a roll of 12 draws
        // a guardian, while dayPassed 12 never does.
        if (UnityEngine.Random.Range(0,100) > 30 || dayPassed % 5 != 0)
        {
            // On failure the out value is the default pair.
            guardian = new KeyValuePair<ManagerData.TYPE, int>();
            return false;
        }
        guardian = GuardianApplyRandomGuardian(dayPassed);
        return true;
        
    }

    IEnumerator RemoteConfigLoadData()
    {
        // Waits frame by frame until three seconds after the current scene loaded. That counter
        // restarts on each scene load, so a scene change within this window lengthens the wait.
        while(Time.timeSinceLevelLoad < 3)
        {
            yield return null;
        }
        // Each lookup below overwrites this flag, and a field is replaced only when its own lookup
        // found data, so types with no remote entry keep their current values.
        bool _isLoaded = false;
        DALVEREX_GameSetting _loadGameSetting = XMLOp.GetDataRemoteConfig<DALVEREX_GameSetting>(out _isLoaded);
        if (_isLoaded)
        {
            gameSetting = _loadGameSetting;
        }
        DALVEREX_BaseData _loadBaseData = XMLOp.GetDataRemoteConfig<DALVEREX_BaseData>(out _isLoaded);
        if (_isLoaded)
        {
            baseData = _loadBaseData;
        }
        DALVEREX_NoelEvent _loadNoelEvent = XMLOp.GetDataRemoteConfig<DALVEREX_NoelEvent>(out _isLoaded);
        if (_isLoaded)
        {
            noelEventData = _loadNoelEvent;
        }
        List<DALVEREX_GeneratorConfig> _loadGeneratorConfig = XMLOp.GetListDataRemoteConfig<DALVEREX_GeneratorConfig>(out _isLoaded);
        if (_isLoaded)
        {
            generatorConfigList = _loadGeneratorConfig;
        }
        List<DALVEREX_MineUnlockConfig> _loadMineUnlockConfig = XMLOp.GetListDataRemoteConfig<DALVEREX_MineUnlockConfig>(out _isLoaded);
        if (_isLoaded)
        {
            mineUnlockConfig = _loadMineUnlockConfig;
        }
        List<DALVEREX_IndivMultiGen> _loadIndivMultiGen = XMLOp.GetListDataRemoteConfig<DALVEREX_IndivMultiGen>(out _isLoaded);
        if (_isLoaded)
        {
            indivMultiGenList = _loadIndivMultiGen;
        }
        
        List<DALVEREX_GuardianDayEventReward> _loadGuardianDayEventReward = XMLOp.GetListDataRemoteConfig<DALVEREX_GuardianDayEventReward>(out _isLoaded);
        if (_isLoaded)
        {
            listGuardianDayEvent = _loadGuardianDayEventReward;
        }
        List<DALVEREX_GuardianApplyPiority> _loadGuardianApplyPiority = XMLOp.GetListDataRemoteConfig<DALVEREX_GuardianApplyPiority>(out _isLoaded);
        if (_isLoaded)
        {
            listGuardianApplyPriority = _loadGuardianApplyPiority;
        }
        List<AbilityConfigGuardian> _loadAbilityConfigGuardian = XMLOp.GetListDataRemoteConfig<AbilityConfigGuardian>(out _isLoaded);
        if (_isLoaded)
        {
            listAbilitiesConfigGuardian = _loadAbilityConfigGuardian;
        }
        List<DALVEREX_MissionData> _loadMissionData = XMLOp.GetListDataRemoteConfig<DALVEREX_MissionData>(out _isLoaded);
        if (_isLoaded)
        {
            listMissionData = _loadMissionData;
        }
        List<DALVEREX_AdsLimitedData> _loadAdsLimited = XMLOp.GetListDataRemoteConfig<DALVEREX_AdsLimitedData>(out _isLoaded);
        if (_isLoaded)
        {
            adsLimitedData = _loadAdsLimited;
        }
        // Rebuilds the weighting lists so a remotely loaded listGuardianApplyPriority takes
        // effect. Draws made before this point used the earlier values.
        InitialData();
    }
    public void InitialData()
    {
        //---Init list Guardian Apply Prioity
        listValidateGuarianApplyPriority = new List<DALVEREX_GuardianApplyPiority>();
        int j = 0;
        // Walks i backward while j walks forward, so each clone keeps type, tier and dayUnlock
        // from position j but takes priority from the mirrored position i. Example: source
        // priorities [5,3,1] yield clone priorities [1,3,5], with the other fields in their
        // original order.
        for (int i = listGuardianApplyPriority.Count - 1; i >= 0; i--)
        {
            // New objects are created, so the draws never hold the configured entries themselves.
            DALVEREX_GuardianApplyPiority _cloneGuardianApplyPriority = new DALVEREX_GuardianApplyPiority();
            _cloneGuardianApplyPriority.typeManager = listGuardianApplyPriority[j].typeManager;
            _cloneGuardianApplyPriority.tier = listGuardianApplyPriority[j].tier;
            _cloneGuardianApplyPriority.priority = listGuardianApplyPriority[i].priority;
            _cloneGuardianApplyPriority.dayUnlock = listGuardianApplyPriority[j].dayUnlock;

            listValidateGuarianApplyPriority.Add(_cloneGuardianApplyPriority);
            j++;
        }
        // The draw pool is recreated empty. The draw also clears it before each use.
        listRandomGuardianApply = new List<DALVEREX_GuardianApplyPiority>();
    }
    [ContextMenu("Save Data")]
    void SaveDataEditor()
    {
        // Writes each config to an XML file named after its type's ToString form plus .xml,
        // relative to the process working directory, overwriting any existing file.
        XMLOp.Serialize(baseData, typeof(DALVEREX_BaseData).ToString() + ".xml");
        XMLOp.Serialize(gameSetting, typeof(DALVEREX_GameSetting).ToString() + ".xml");
        XMLOp.Serialize(indivMultiGenList, typeof(DALVEREX_IndivMultiGen).ToString() + ".xml");

        XMLOp.Serialize(listGuardianDayEvent, typeof(DALVEREX_GuardianDayEventReward).ToString() + ".xml");
        XMLOp.Serialize(generatorConfigList, typeof(DALVEREX_GeneratorConfig).ToString() + ".xml");
        XMLOp.Serialize(listGuardianApplyPriority, typeof(DALVEREX_GuardianApplyPiority).ToString() + ".xml");
        XMLOp.Serialize(listAbilitiesConfigGuardian, typeof(AbilityConfigGuardian).ToString() + ".xml");
        XMLOp.Serialize(mineUnlockConfig, typeof(DALVEREX_MineUnlockConfig).ToString() + ".xml");
        XMLOp.Serialize(listMissionData, typeof(DALVEREX_MissionData).ToString() + ".xml");
        XMLOp.Serialize(adsLimitedData, typeof(DALVEREX_AdsLimitedData).ToString() + ".xml");
        XMLOp.Serialize(noelEventData, typeof(DALVEREX_NoelEvent).ToString() + ".xml");
    }

    [ContextMenu("Load Data")]
    void LoadDataEditor()
    {
        // Reads from the _E.xml variants rather than the .xml names SaveDataEditor writes, so
        // saving then loading does not round-trip. Only the serialized fields change; the
        // weighting lists keep what InitialData last built.
        baseData = XMLOp.Deserialize<DALVEREX_BaseData>(typeof(DALVEREX_BaseData).ToString() + "_E.xml");
        gameSetting = XMLOp.Deserialize<DALVEREX_GameSetting>(typeof(DALVEREX_GameSetting).ToString() + "_E.xml");
        indivMultiGenList = XMLOp.Deserialize<List<DALVEREX_IndivMultiGen>>(typeof(DALVEREX_IndivMultiGen).ToString() + "_E.xml");
        listGuardianDayEvent = XMLOp.Deserialize<List<DALVEREX_GuardianDayEventReward>>(typeof(DALVEREX_GuardianDayEventReward).ToString() + "_E.xml");
        generatorConfigList = XMLOp.Deserialize<List<DALVEREX_GeneratorConfig>>(typeof(DALVEREX_GeneratorConfig).ToString() + "_E.xml");
        listGuardianApplyPriority = XMLOp.Deserialize<List<DALVEREX_GuardianApplyPiority>>(typeof(DALVEREX_GuardianApplyPiority).ToString() + "_E.xml");
        listAbilitiesConfigGuardian = XMLOp.Deserialize<List<AbilityConfigGuardian>>(typeof(AbilityConfigGuardian).ToString() + "_E.xml");
        mineUnlockConfig = XMLOp.Deserialize<List<DALVEREX_MineUnlockConfig>>(typeof(DALVEREX_MineUnlockConfig).ToString() + "_E.xml");
        listMissionData = XMLOp.Deserialize<List<DALVEREX_MissionData>>(typeof(DALVEREX_MissionData).ToString() + "_E.xml");

        adsLimitedData = XMLOp.Deserialize<List<DALVEREX_AdsLimitedData>>(typeof(DALVEREX_AdsLimitedData).ToString() + "_E.xml");

        noelEventData = XMLOp.Deserialize<DALVEREX_NoelEvent>(typeof(DALVEREX_NoelEvent).ToString() +"_E.xml");
    }

    [ContextMenu("Export data")]
    void ExportJsonString()
    {
        // Converts each config's _E_AB.xml file into JSON under AB_Testing. Lists go through the
        // wrapper container, while single objects are written directly.
        XMLOp.ExportListDataABTestingConfig<DALVEREX_GeneratorConfig>();
        XMLOp.ExportListDataABTestingConfig<DALVEREX_MineUnlockConfig>();
        XMLOp.ExportListDataABTestingConfig<DALVEREX_IndivMultiGen>();

        XMLOp.ExportListDataABTestingConfig<DALVEREX_GuardianDayEventReward>();
        XMLOp.ExportListDataABTestingConfig<DALVEREX_GuardianApplyPiority>();
        XMLOp.ExportListDataABTestingConfig<AbilityConfigGuardian>();
        XMLOp.ExportListDataABTestingConfig<DALVEREX_MissionData>();
        XMLOp.ExportListDataABTestingConfig<DALVEREX_AdsLimitedData>();

        XMLOp.ExportDataABTestingConfig<DALVEREX_BaseData>();

        XMLOp.ExportDataABTestingConfig<DALVEREX_GameSetting>();
        XMLOp.ExportDataABTestingConfig<DALVEREX_NoelEvent>();
    }
}

public class XMLOp
{
    
    public static void Serialize(object item, string path)
    {
        // The serializer uses the runtime type of item, so a List field is written as that list
        // type.
        var serializer = new System.Xml.Serialization.XmlSerializer(item.GetType());

        // StreamWriter creates or truncates the file. Serializing to its BaseStream bypasses the
        // writer's own buffer.
        var writer = new System.IO.StreamWriter(path);
        serializer.Serialize(writer.BaseStream, item);

        writer.Close();
    }

    public static T Deserialize<T>(string path)
    {
        var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

        // StreamReader throws if the file is missing, so callers need the file to exist.
        var reader = new System.IO.StreamReader(path);
        var deserialized = (T)serializer.Deserialize(reader.BaseStream);

        reader.Close();
        return deserialized;
    }
    public static void ExportListDataABTestingConfig<T>()
    {
        //---Export Data to datagame
        List<T> _input = XMLOp.Deserialize<List<T>>(typeof(T).ToString() + "_E_AB.xml");

        // JsonUtility cannot serialize a bare list at top level, so the list is wrapped in a
        // container whose list_DataConfig field GetListDataRemoteConfig reads back.
        List_ABTestingDataConfig<T> _container = new List_ABTestingDataConfig<T>();
        _container.list_DataConfig = _input;
        string jsonString = JsonUtility.ToJson(_container);
        // The AB_Testing folder must already exist, because StreamWriter does not create
        // directories.
        ExportStringToJsonFile("AB_Testing/" + typeof(T).ToString() + "_E_AB.json", jsonString);
    }
    public static void ExportDataABTestingConfig<T>()
    {
        //---Export Data to datagame
        T _input = XMLOp.Deserialize<T>(typeof(T).ToString() + "_E_AB.xml");

        string jsonString = JsonUtility.ToJson(_input);
        ExportStringToJsonFile("AB_Testing/" + typeof(T).ToString() + "_E_AB.json", jsonString);
    }
    public static void ExportStringToJsonFile(string path, string _contents)
    {
        System.IO.StreamWriter writer = new System.IO.StreamWriter(path);
        // WriteLine appends a line terminator after the JSON.
        writer.WriteLine(_contents);
        writer.Close();
    }
    public static List<T> GetListDataRemoteConfig<T>(out bool isLoaded)
    {
        List_ABTestingDataConfig<T> loadContainer = new List_ABTestingDataConfig<T>();
        // The remote key is the type's ToString form, the same name the export uses for its file.
        string _jSonString = RemoteConfigController.GetInstance().GetDataByID(typeof(T).ToString());
        if (_jSonString != string.Empty)
        {
            isLoaded = true;
            loadContainer = JsonUtility.FromJson<List_ABTestingDataConfig<T>>(_jSonString);
        }
        else
        {
            isLoaded = false;
        }
        // When no data came back, the list from a fresh container is returned, and isLoaded tells
        // the caller to ignore it.
        return loadContainer.list_DataConfig;
    }
    public static T GetDataRemoteConfig<T>(out bool isLoaded)
    {
        string _jSonString = RemoteConfigController.GetInstance().GetDataByID(typeof(T).ToString());
        if (_jSonString != string.Empty)
        {
            isLoaded = true;
            return JsonUtility.FromJson<T>(_jSonString);
        }
        else
        {
            isLoaded = false;
        }
        // On a miss a new instance is built through Activator, which needs a public parameterless
        // constructor. Callers here discard it when isLoaded is false.
        return (T)Activator.CreateInstance(typeof(T));
    }
}
