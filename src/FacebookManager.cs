/*
 * Handles Facebook login and Graph API requests through the Facebook Unity SDK, and keeps the
 * results in static fields that the rest of the game reads. A login click starts the SDK if
 * needed, then reuses an existing session or asks for read permissions. After a successful login
 * it saves the auto-login flag, requests the player's profile and raises onLoggedIn. GetFriends
 * rebuilds playerFriends and friendID, then chains into GetScores. The scores are written onto
 * those same FacebookUser objects, so a score only attaches to a friend that was loaded earlier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class FacebookManager : MonoBehaviour
{
    /// <summary>
    /// Both events take no arguments: onLoggedIn fires as soon as a login succeeds, while
    /// onGetPlayerData fires only after the profile request returns without an error.
    /// </summary>
    public delegate void OnLoggedInFb();
    public static event OnLoggedInFb onLoggedIn;
    public static event OnLoggedInFb onGetPlayerData;

    /// <summary>
    /// Assigned in Start; if a second instance starts, it overwrites this reference.
    /// </summary>
    public static FacebookManager instance;

    public static FacebookUser player;
    public static List<FacebookUser> playerFriends;

    /// <summary>
    /// HandleFriends rebuilds this with one ID per friend, in the same order as playerFriends.
    /// </summary>
    public static string[] friendID;
    public static string email = string.Empty;
    /// <summary>
    /// True when the saved auto_login flag is 1, or once a login has succeeded in this session.
    /// </summary>
    public bool canLogin;

    // Start is called before the first frame update
    void Start()
    {
        instance = this;

        // Keeps this object across scene loads, so SDK callbacks still have a live receiver.
        DontDestroyOnLoad(this.gameObject);

        // Reads the flag that OnFacebookLoggedIn saves on the first login; the default of 0 means
        // no earlier login.
        canLogin = ObscuredPrefs.GetInt("auto_login", 0) == 1;

        // Starting with an empty list means a score lookup made before any friend fetch simply
        // finds no match.
        playerFriends = new List<FacebookUser>();
    }

    IEnumerator AutoLogin()
    {
        yield return new WaitForSeconds(1);
    }

    public void OnLoginClick()
    {
        // FB.Init is asynchronous, so both branches continue in InitCallback, either now or when
        // initialization finishes.
        if (FB.IsInitialized)
            InitCallback();
        else
            FB.Init(InitCallback);
    }

    void InitCallback()
    {
        if (FB.IsLoggedIn)
            OnFacebookLoggedIn();
        else
            FacebookLogin();
    }

    //LOGIN--------------------
    void FacebookLogin()
    {
        // The email and user_friends permissions back the email field in GetPlayerInfo and the
        // /me/friends request.
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, AuthCallback);
    }

    void AuthCallback(ILoginResult result)
    {
        // The result object is ignored and only FB.IsLoggedIn is checked, so a cancelled dialog
        // and a failed one both just log.
        if (FB.IsLoggedIn)
            OnFacebookLoggedIn();
        else
            Debug.Log("Facebook login cancelled");
    }

    void OnFacebookLoggedIn()
    {
        // The flag and the user property are written only on the first login, because canLogin is
        // set to true right below.
        if (!canLogin)
        {
            ObscuredPrefs.SetInt("auto_login", 1);

            Constant.LogUserProperty("is_fb", "1");
        }

        // GetPlayerInfo returns before the response arrives, so listeners of onLoggedIn cannot
        // rely on player yet and should use onGetPlayerData.
        GetPlayerInfo();
        canLogin = true;

        if (onLoggedIn != null)
            onLoggedIn();

    }


    public void GetPlayerInfo()
    {
        FB.API("/me?fields=id,first_name,email", HttpMethod.GET, GetPlayerInfoCallback);
    }

    void GetPlayerInfoCallback(IGraphResult result)
    {
        if(result.Error != null)
        {
            Debug.LogError(result.Error);
        }
        else
        {
            player = new FacebookUser();

            // The ID comes from the current access token, not from the id field of the response.
            player.userID = AccessToken.CurrentAccessToken.UserId;

            string data;
            // If first_name is missing, userName keeps its default; if email is missing, the
            // static email keeps its previous value.
            if (Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "first_name", out data))
                player.userName = data;

            if (Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "email", out data))
                email = data;

            if (onGetPlayerData != null)
                onGetPlayerData();
        }
    }


    //GETFRIENDS--------------
    public void GetFriends()
    {
        FB.API("/me/friends?fields=id,first_name", HttpMethod.GET, GetFriendsCallback);
    }

    void GetFriendsCallback(IGraphResult result)
    {
        Debug.Log("GetFriendsCallback");
        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            return;
        }

        Debug.Log(result.RawResult);
        object dataList;
        // A response without a data key leaves playerFriends unchanged and skips the score
        // request.
        if (result.ResultDictionary.TryGetValue("data", out dataList))
        {
            HandleFriends(dataList);
        }
    }

    public void HandleFriends(object dataList)
    {
        // Expects a list of dictionaries that each hold first_name and id; any other shape makes
        // the cast or the key lookup throw.
        var friendsList = (List<object>)dataList;

        // A new list replaces the old one rather than clearing it, so code still holding the old
        // list keeps the old entries.
        playerFriends = new List<FacebookUser>();

        friendID = new string[friendsList.Count];

        for (int i = 0; i < friendsList.Count; i++)
        {
            Dictionary<string, object> dataEntry = friendsList[i] as Dictionary<string, object>;

            FacebookUser friend = new FacebookUser();

            friend.userName = dataEntry["first_name"] as string;

            string id = dataEntry["id"] as string;
            friend.userID = id;
            friendID[i] = id;

            playerFriends.Add(friend);
        }

        // Scores are requested only after the list is rebuilt, so HandleScoresData can match them
        // against it.
        GetScores();

    }

    public static void GetScores()
    {
        FB.API("/app/scores?fields=score,user", HttpMethod.GET, GetScoresCallback);
    }

    static void GetScoresCallback(IGraphResult result)
    {
        Debug.Log("GetScoresCallback");
        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            return;
        }
        Debug.Log(result.RawResult);

        // The empty default makes a response without data update nothing.
        List<object> scoresResponse = new List<object>() ;
        object dataListScores;
        if (result.ResultDictionary.TryGetValue("data", out dataListScores))
        {
            scoresResponse = (List<object>)dataListScores;
        }
        HandleScoresData(scoresResponse);
        
    }

    static void HandleScoresData(List<object> scoresResponse)
    {
        foreach (Dictionary<string, object> item in scoresResponse)
        {
            // Each score entry nests a user object, and its id is the key used to find the friend.
            string id = (string)(((Dictionary<string, object>)item["user"])["id"]);

            // Linear search where the first friend with the same ID wins; entries whose user is
            // not in playerFriends are ignored.
            for (int i = 0; i < playerFriends.Count; i++)
            {
                if(id == playerFriends[i].userID)
                {
                    // Convert.ToInt32 accepts whichever boxed numeric type the JSON parser
                    // produced for the score.
                    playerFriends[i].score = Convert.ToInt32(item["score"]);

                    break;

                }
            }
        }
    }


    public static void LoadImgFromID(string userID, Action<Texture> callback)
    {
        // Asks for a 128 by 128 square picture and hands result.Texture to the callback whatever
        // the outcome.
        FB.API(userID + "/picture?type=square&height=128&width=128", HttpMethod.GET, result => callback(result.Texture));
    }


    private void OnApplicationPause(bool pauseStatus)
    {
    }
}
