/*
 * Runs the settings popup: sound, music and quality toggles, a sliding panel for the language and
 * backup pages, and cloud backup and restore of save data for the logged-in Facebook player.
 * Backup and restore each POST the player's user ID from a coroutine and show a message with the
 * result. Restore has two steps: RestoreData fetches the data and a date and asks for
 * confirmation, and only OnOkRestore wipes local prefs, loads that data and reloads through the
 * Loading scene. The login, backup and restore buttons are hidden on start and on enable. Backup
 * and restore appear once FacebookManager raises onGetPlayerData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;

public class Setting : MonoBehaviour
{
    public GameObject musicOn;
    public GameObject musicOff;
    public GameObject soundOn;
    public GameObject soundOff;
    public GameObject btLogin;
    public GameObject btBackUp;
    public GameObject btRestore;
    public GameObject loading;

    public GameObject btQuality;
    public GameObject btPerformance;
    public Text textLanguage;

    string currentLanguage;
    /// <summary>
    /// Save data fetched by RestoreData and kept until the user confirms or cancels; cancelling
    /// clears it.
    /// </summary>
    string dataRestore;

    public GameObject buttonView;
    public void Active()
    {
        gameObject.SetActive(true);
        GameManager.instance.SetPopup(gameObject);
        SoundManager.PlaySound("popup");
    }

    private void Start()
    {
        soundOn.SetActive(SoundManager.IsSound);
        soundOff.SetActive(!SoundManager.IsSound);
        musicOn.SetActive(SoundManager.IsMusic);
        musicOff.SetActive(!SoundManager.IsMusic);
        btLogin.SetActive(false);
        btBackUp.SetActive(false);
        btRestore.SetActive(false);
        btQuality.SetActive(false);
        btPerformance.SetActive(false);
    }

    public void OnSwitchQuality()
    {
        // The flag is flipped and saved under _quality. btQuality shows while high quality is on,
        // and btPerformance while it is off.
        GameManager.HightQuality = !GameManager.HightQuality;
        Constant.SetBoolPref("_quality", GameManager.HightQuality);
        btQuality.SetActive(GameManager.HightQuality);
        btPerformance.SetActive(!GameManager.HightQuality);
    }
    public void OnSwitchMusic()
    {
        bool isOn = SoundManager.SwitchMusic();
        musicOn.SetActive(isOn);
        musicOff.SetActive(!isOn);
    }
    public void OnSwitchSound()
    {
        bool isOn = SoundManager.SwitchSound();
        soundOn.SetActive(isOn);
        soundOff.SetActive(!isOn);
    }
    public void OnBack()
    {

        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
    }

  

    public void OnSupportClick()
    {
    }


    public void OnPolicyClick()
    {
    }
    public void OnSwitchLanguage()
    {
        // buttonView slides to -448 for the language page, to 500 for the backup page, and back to
        // 0 in OnBackLanguage.
        LeanTween.moveLocalX(buttonView, -448, .5f).setEase(LeanTweenType.easeOutCubic);
    }
    public void OnBackUpClick()
    {
        LeanTween.moveLocalX(buttonView, 500, .5f).setEase(LeanTweenType.easeOutCubic);
    }
    public void OnSaveGame()
    {
        // With no logged-in player, the press starts login instead, and the user must press again
        // once login completes.
        if (FacebookManager.player == null)
        {
            OnLogin();
        }
        else
        {
            loading.SetActive(true);
            SaveGameData aData = new SaveGameData();
            StartCoroutine(BackUp(aData.GetSaveData()));
        }

    }

    IEnumerator BackUp(string data)
    {
      
        // On the not-logged-in path the spinner is cleared and a failure message is shown.
        if (FacebookManager.player==null)
        {
            loading.SetActive(false);
            GameManager.instance.ShowMessage("Backup failed!");
        }
        else
        {
            string url = "https://backup.example/service/prison_backup.php";
            WWWForm form = new WWWForm();
            form.AddField("userID", FacebookManager.player.userID);
            form.AddField("data", data);
            using (UnityWebRequest www = UnityWebRequest.Post(url, form))
            {
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    loading.SetActive(false);
                    Debug.Log(www.error);
                    GameManager.instance.ShowMessage("Backup Failed");
                }
                else
                {
                    loading.SetActive(false);
                    // An HTTP success still counts as a failure unless the response body contains
                    // Done.
                    if (www.downloadHandler.text.Contains("Done"))
                    {
                        GameManager.instance.ShowMessage("Backup succeeded");
                    }
                    else
                    {
                        GameManager.instance.ShowMessage("Backup Failed");
                    }
                }
            }
        }

    }


    public void OnRestore()
    {
        if (FacebookManager.player == null)
        {
            OnLogin();
        }
        else
        {
            StartCoroutine(RestoreData());
        }
        
    }

    void OnOkRestore()
    {
        StartCoroutine(Restore());
      
    }

    IEnumerator Restore()
    {
        
        // All local prefs are deleted before the fetched data loads, so nothing from the current
        // save remains. The scene then reloads through Loading with SampleScene as its target.
        Constant.DeleteAll();
        yield return new WaitForSeconds(0.5f);
        SaveGameData aData = SaveGameData.FromJson(dataRestore);
        aData.LoadData();
        GameData.GetInstance().LoadListManager();
        GameManager.instance.tutorialView.EndAllTurorial();
        Loading.targetScene = "SampleScene";
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
    }

    void OnCancelRestore()
    {
        dataRestore = null;
    }
    IEnumerator RestoreData()
    {
        loading.SetActive(true);
        string url = "https://backup.example/service/prison_restore.php";
        WWWForm form = new WWWForm();
        form.AddField("userID", FacebookManager.player.userID);
        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                loading.SetActive(false);
                Debug.Log(www.error);
                GameManager.instance.ShowMessage("Failed to connect to server.");
            }
            else
            {
                loading.SetActive(false);
                JSONNode parsedData = JSON.Parse(www.downloadHandler.text);
                // The date is read before the status check and is used only in the confirmation
                // text.
                string date = parsedData["date"].Value;
                // A status containing ok stores player_data.data and asks for confirmation. Any
                // other status is reported as no data to restore.
                if (parsedData["status"].Value.Contains("ok"))
                {
                    dataRestore=parsedData["player_data"]["data"].Value;
                    GameManager.instance.popupConfirm.Init("Warning","You will back to version at \n<color=red>"+date+"</color>\nAll your current process will be lost",OnOkRestore,OnCancelRestore);
                }
                else
                {
                    GameManager.instance.ShowMessage("No data to restore.\nPlease backup your data first.");
                }
                
            }
        }
    }


    public void OnSelectLanguage(string language)
    {

        // A language is applied only when it differs from the last one chosen here.
        // currentLanguage starts as null, so the first choice is always applied.
        if (currentLanguage != language)
        {
            currentLanguage = language;
            Languagemanager.SetDefaultLanguage(currentLanguage);
        }
    }
    public void OnBackLanguage()
    {

        LeanTween.moveLocalX(buttonView, 0, .5f).setEase(LeanTweenType.easeOutCubic);
    }





    public void OnLogin()
    {
        // The spinner stays on until FacebookManager_onGetPlayerData turns it off.
        FacebookManager.instance.OnLoginClick();
        loading.SetActive(true);
    }

    private void OnEnable()
    {
        // The login callback is attached on enable and detached on disable and destroy, so it runs
        // only while the popup is active.
        FacebookManager.onGetPlayerData += FacebookManager_onGetPlayerData;
        btLogin.SetActive(false);
        btBackUp.SetActive(false);
        btRestore.SetActive(false);
        btQuality.SetActive(false);
        btPerformance.SetActive(false);
    }

    /// <summary>
    /// Runs when player data arrives: shows backup and restore and hides login and the spinner.
    /// </summary>
    void FacebookManager_onGetPlayerData()
    {
        btLogin.SetActive(false);
        btBackUp.SetActive(true);
        btRestore.SetActive(true);
        loading.SetActive(false);
    }

    private void OnDisable()
    {
        FacebookManager.onGetPlayerData -= FacebookManager_onGetPlayerData;
    }

    private void OnDestroy()
    {
        FacebookManager.onGetPlayerData -= FacebookManager_onGetPlayerData;
    }

}
