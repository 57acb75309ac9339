/*
 * Plays a story cutscene on first launch, one clip per tap, then opens the loading scene. Later
 * launches skip straight to loading. Start reads the saved "story1" flag, and Update advances the
 * animator only while that flag is false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StoryQuest : MonoBehaviour
{
    int step ;
    bool isTut ;
    public Animator anim;
    public GameObject logo;
    string sceneName = "SampleScene";
    private void Start()
    {
       isTut = Constant.GetBoolPref("story1",false);
        if(!isTut)
        {
            logo.SetActive(false);
            anim.gameObject.SetActive(true);
            anim.Play("Sence01",0,0);
            step = 1;
        }
        else
        {
            logo.SetActive(false);
            Loading.targetScene = sceneName;
            SceneManager.LoadScene("Loading");
        }
    }
    private void Update()
    {
        // A release of the left mouse button (or a tap) advances one step. Step 2 plays "Sence02".
        if (!isTut &&Input.GetMouseButtonUp(0))
        {
           
            step++;
            anim.Play("Sence" + step.ToString("00"));
            // Sence12 starts in the same frame the flag is saved and loading begins, so it is the
            // last clip shown.
            if(step==12)
            {
                Constant.SetBoolPref("story1",true);
                Loading.targetScene = sceneName;
                SceneManager.LoadScene("Loading");
            }
        }
    }
    void Awake()
    {
        Debug.Log("StoryQuest");
    }
}
