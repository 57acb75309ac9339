/*
 * Runs the leaderboard popup: after a login through FacebookManager it uploads the player's score,
 * downloads the ranking and fills a pooled list of rows. OnClickLogin swaps the login view for the
 * loading view. When FacebookManager raises onGetPlayerData, PostScore sends the score and, on
 * success, starts GetScore, which passes the JSON reply to ReadData. Both requests end by hiding
 * the loading view and showing the score view; after a failure it still holds the rows from the
 * last successful load. The event handlers are attached only while the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public class PopupScore : MonoBehaviour
{
    public GameObject scoreView;
    public GameObject loadingView;
    public GameObject loginView;
    public GameObject listScore;

    public ScoreItem playerScore;

    /// <summary>
    /// Rows spawned from MyPool are kept between loads, so later loads refill them instead of
    /// spawning new ones.
    /// </summary>
    private List<ScoreItem> listScoreItem = new List<ScoreItem>();

    public void Active()
    {
        gameObject.SetActive(true);
        GameManager.instance.SetPopup(gameObject);
        SoundManager.PlaySound("popup");
    }

    public void OnBack()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
    }

    public void OnClickLogin()
    {
        loginView.SetActive(false);
        loadingView.SetActive(true);
        FacebookManager.instance.OnLoginClick();
    }

    public void OnGetPlayerData()
    {
        print("On Get Player Data");
        StartCoroutine(PostScore());
    }

    void OnLoggedIn()
    {
        print("On Logged In");
    }

    IEnumerator PostScore()
    {
        // Nothing is sent without a logged-in player.
        if (FacebookManager.player == null)
        {
            yield break;
        }

        string url = "http://scores.example/service/prison_post.php";
        WWWForm form = new WWWForm();
        form.AddField("userID", FacebookManager.player.userID);
        form.AddField("name", FacebookManager.player.userName);
        form.AddField("authen_type", "fb");
        // The uploaded score is the AllHuyChuong total from VangManager, sent as text.
        form.AddField("score", VangManager.GetInstance().AllHuyChuong.ToString());

        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                loadingView.SetActive(false);
                scoreView.SetActive(true);
            }
            else
            {
                Debug.Log("Form upload complete!");
                Debug.Log(www.downloadHandler.text);
                StartCoroutine(GetScore());
            }
        }
    }

    IEnumerator GetScore()
    {
        string url = "http://scores.example/service/prison_get.php";
        WWWForm form = new WWWForm();
        form.AddField("userID", FacebookManager.player.userID);
        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                loadingView.SetActive(false);
                scoreView.SetActive(true);
            }
            else
            {
                ReadData(www.downloadHandler.text);
                loadingView.SetActive(false);
                scoreView.SetActive(true);
            }
        }
    }

    private void ReadData(string data)
    {
        JSONNode root = JSON.Parse(data);
        JSONNode items = root["list_player"];

        for (int i = 0; i < items.Count; i++)
        {
            // Rows beyond the current list length are spawned under listScore and recentred;
            // earlier rows are only refilled.
            if (listScoreItem.Count <= i)
            {
                ScoreItem item = MyPool.SpawnObj("UI", "ScoreItem", listScore.transform).GetComponent<ScoreItem>();
                item.transform.localPosition = Vector3.zero;
                listScoreItem.Add(item);
                item.Init(items[i]["userID"].Value, items[i]["name"].Value, Constant.ToDoubleString(items[i]["score"].AsDouble),
                    items[i]["position"].AsInt, items[i]["country"].Value);
            }
            else
            {
                listScoreItem[i].Init(items[i]["userID"].Value, items[i]["name"].Value, Constant.ToDoubleString(items[i]["score"].AsDouble),
                    items[i]["position"].AsInt, items[i]["country"].Value);
            }
        }
        // Trims rows left over from a longer earlier list. For example, with 5 rows and 3 entries,
        // index 3 is despawned and removed twice, leaving 3 rows.
        while (listScoreItem.Count > items.Count)
        {
            MyPool.DespawnObj("UI", listScoreItem[items.Count].transform);
            listScoreItem.RemoveAt(items.Count);
        }

        JSONNode currentPlayer = root["current_player"];

        // The player's own row uses the id and name from the login; only score, position and
        // country come from the reply.
        playerScore.Init(FacebookManager.player.userID, FacebookManager.player.userName, Constant.ToDoubleString(currentPlayer["score"].AsDouble),
            currentPlayer["position"].AsInt, currentPlayer["country"].Value);
    }

    void OnEnable()
    {
        FacebookManager.onLoggedIn += OnLoggedIn;
        FacebookManager.onGetPlayerData += OnGetPlayerData;
    }

    void OnDisable()
    {
        FacebookManager.onLoggedIn -= OnLoggedIn;
        FacebookManager.onGetPlayerData -= OnGetPlayerData;
    }

    /// <summary>
    /// Unsubscribing again here is harmless, because removing a handler that is not attached leaves
    /// a C# event unchanged.
    /// </summary>
    private void OnDestroy()
    {
        FacebookManager.onLoggedIn -= OnLoggedIn;
        FacebookManager.onGetPlayerData -= OnGetPlayerData;
    }
}
