/*
 * Drives the tutorial hand pointer for the monster fight. It hides itself for good once the
 * monster_tut pref is set. Otherwise it opens the fight-monster mission detail half a second after
 * start, and shows its pointer child only while the countdown text reads Ready.
 */
using UnityEngine;

public class Hand1Check : MonoBehaviour {
	
    private Transform child;
    // Use this for initialization
    void Start () {
        bool isTut = Constant.GetBoolPref("monster_tut", false);
        if (isTut)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            // The pointer is assumed to be the first child; Update toggles it every frame.
            child = this.transform.GetChild(0);
            this.Invoke("Check", 0.5f);
        }
    }

    private void Check()
    {
        GameManager.instance.popupMission.SetDetailMission(DALVEREX_BaseGameData.ConditionType.FIGHT_MONSTER);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.instance.textCountDown.text != "Ready")
        {
                this.child.gameObject.SetActive(false);
        } else
        {
            this.child.gameObject.SetActive(true);
        }
    }

    public void OnClick()
    {
        this.gameObject.SetActive(false);
    }
}
