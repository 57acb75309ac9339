/*
 * The "Loading" scene: callers set targetScene, load this scene, and it loads the target.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public static string targetScene;

    void Start()
    {
        SceneManager.LoadScene(targetScene);
    }
}
