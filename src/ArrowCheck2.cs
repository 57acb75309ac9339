/*
 * Unlock-button pointer whose image is visible only while the button shows imgButton; once the
 * room in clr is unlocked it hides and ends the unlock tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowCheck2 : MonoBehaviour
{
    public Sprite imgButton;
    public Image btUnlock;
    public Image thisImage;
    public RoomController clr;

    void Start()
    {
        bool isResetTut = Constant.GetBoolPref("reset_tut", false);
        if (isResetTut)
        {
            gameObject.SetActive(true);
        }
    }

    void Update()
    {
        thisImage.enabled = btUnlock.sprite == imgButton;
        if (!clr.IsLock())
        {
            gameObject.SetActive(false);
            GameManager.instance.tutorialView.SetEndUnlockTut();
        }
    }
}
