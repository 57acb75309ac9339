/*
 * Hides its own object on start and immediately loads the Menu scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class FirstSplash : MonoBehaviour {
    // Use this for initialization
    void Start () {
        
        gameObject.SetActive(false);
        LoadScene();
    }
    void LoadScene()
    {
        SceneManager.LoadScene("Menu");
    }
}
