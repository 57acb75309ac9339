/*
 * Holds the Inspector references for one room's visuals and forwards each button press to the
 * RoomController passed to Init. Init must run before any click handler, because every handler
 * calls through the stored controller. Apart from that reference the component keeps no state, and
 * the controller is exposed read-only.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomUI : MonoBehaviour
{
    public GameObject lockView;
    public GameObject roomView;
    public GameObject upgradePoints;
    public GameObject fillEffect;
    public GameObject happy;
    public GameObject angry;
    public GameObject arrow;
    public GameObject arrowAngry;
    public GameObject btBoost;
    public GameObject boostView;

    public Image processCoin;
    public Image processUpgrade;
    public Image btUnlock;
    public Image btUnlock1;
    public Image btUpgrade;
    public Image btUpgradeInside;
    public Image processAngry;
    public Image processHappy;
    public Image imgHappy;
    public Image imgAngry;
    public Image processBoost;
    public Text textPriceUnlock;
    public Text textCoinValue;
    public Text textUpgradePrice;
    public Text textUpgradeProcess;
    public Text textUpgradeTime;
    public Text textRoomName;
    public Text textUnlockRoom;
    public AvatarGen avatar;
    public Animator roomAnim;
    public HealthBar healthBar;
    public GameObject emptyView;
    public GameObject stopImg;

    /// <summary>
    /// Set only by Init; the Controller property reads it.
    /// </summary>
    RoomController controller;

    public RoomController Controller { get { return controller; } }

    public void Init(RoomController pController)
    {
        controller = pController;
    }

    public void RoomClick()
    {
        Controller.RoomClick();
    }

    public void OnUpgradeClick()
    {
        Controller.OnUpgradeRoom();
    }

    public void OnBoostClick()
    {
        Controller.OnBoostClick();
    }

    public void OnUnlockClick()
    {
        Controller.OnUnlockClick();
    }

    public void OnRushClick()
    {
        Controller.OnRushClick();
    }

    /// <summary>
    /// The manager-selection button goes to the controller's assign flow.
    /// </summary>
    public void OnChoseManager()
    {
        Controller.OnClickAssign();
    }
}
