/*
 * Shows the game-over panel for a given day and marks that day's place within its block of five
 * days. It then logs analytics events and ends the damage boost. The back and shop buttons hide
 * the panel after calling the game manager's event activation with 10. The coin and gem buttons
 * open the shop at a chosen tab, but only once the recruitment tutorial flag is set.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class PopupLose : MonoBehaviour
{
    protected int currentDay;
    public Text[] textDays;
    public GameObject[] checks;
    public GameObject currentCheck;

    public BottomButton btShop;
    public  virtual void Init(int pDay)
    {
        GameManager.instance.CanActiveEvent = false;
        gameObject.SetActive(true);
        currentDay = pDay;
        // Days are shown in blocks of five: pDay 7 gives groupCount 2, so the labels read Day 6 to
        // Day 10.
        int groupCount = Mathf.CeilToInt(pDay / 5f);
        for (int i = 0; i < 5; i++)
        {
            textDays[i].text = "Day " + (groupCount * 5 + i - 4);

            int dayInGroup = pDay % 5;
            // A multiple of five maps to the last slot, not to slot zero: pDay 10 gives dayInGroup
            // 5, so the first four days are checked and the current marker sits on Day 10.
            if (dayInGroup == 0) dayInGroup = 5;
            if (i + 1 < dayInGroup)
            {
                checks[i].SetActive(true);
                checks[i].transform.localPosition = textDays[i].transform.parent.localPosition;
            }
            else if (i + 1 == dayInGroup)
            {
                checks[i].SetActive(false);
                currentCheck.transform.localPosition = textDays[i].transform.parent.localPosition;
            }
            else
            {
                checks[i].SetActive(false);
            }

        }

        SoundManager.PlaySound("gameover");
        Parameter[] parameter = {
                                new Parameter("day_number", pDay),
                                new Parameter("status", 0) };
        Constant.LogFirebaseEvent("day", parameter);

        Parameter[] firstSession = {new Parameter("screen", "mine"),
                                new Parameter("ui", "gameover"),
                                new Parameter("first_seasion",Splash.session< 2 ? 1 : 0)};
        Constant.LogFirebaseEvent("seasion_action", firstSession);

        GameManager.instance.dayStatus = -1;

        BoostManager._instance.EndBoostDamage();
    }

    public void Onback()
    {
        GameManager.instance.ManualActiveEvent(10);
        gameObject.SetActive(false);
    }

    public void OnShop()
    {
        GameManager.instance.ManualActiveEvent(10);
        gameObject.SetActive(false);
        btShop.OnClick();
    }

    public void OnShopCoin()
    {
        if (!GameManager.instance.tutorialView.isTutRecuitment)
        {
            return;
        }
        PopupShop.shopIndex = 2;
        btShop.OnClick();
    }

    public void OnShopGem()
    {
        if (!GameManager.instance.tutorialView.isTutRecuitment)
        {
            return;
        }
        PopupShop.shopIndex = 1;
        btShop.OnClick();
    }
}
