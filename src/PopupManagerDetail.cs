/*
 * The guardian detail popup: name, level, stars, hp, control and abilities of one guardian. It is
 * opened from the guardian cards (with the room picked in PopupChoseManager, or -1 from the
 * guardian list) and to show a guardian just won or on offer (isReview: nothing to assign).
 * Assign puts the guardian into that room: its old room lets it go, the rooms hear
 * GameManager.OnChangeManager, and the room popup refreshes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupManagerDetail : MonoBehaviour
{
    public Text textName, textLevel;
    public Text textHp, textControl;
    public Text textAbility1, textAbility2;
    public RectTransform managePoints;
    public AvatarGen avatar;
    public GameObject btAssign;
    public GameObject newView;

    private ManagerData data;
    private int roomId;

    public void Init(ManagerData pData, int pRoomId, bool isReview, bool isNew = false)
    {
        SoundManager.PlaySound("popup");
        data = pData;
        roomId = pRoomId;
        textName.text = data.name;
        textLevel.text = "Lv." + data.level;
        textHp.text = data.GetHealth().ToString();
        textControl.text = data.GetControl().ToString();
        // 21 pixels per star, as on the guardian cards.
        managePoints.sizeDelta = new Vector2(21 * data.manage, 23);
        textAbility1.text = data.GetAbilityDes(data.abilityType, data.abilityRate);
        textAbility2.text = data.GetAbilityDes(data.abilityType1, data.abilityRate1);
        avatar.Init(data);
        btAssign.SetActive(!isReview && roomId >= 0 && data.roomIndex != roomId);
        newView.SetActive(isNew);
        gameObject.SetActive(true);
        GameManager.instance.SetPopup(gameObject);
    }

    public void Assign()
    {
        if (data.roomIndex >= 0)
        {
            GameManager.OnRemoveManager(data.roomIndex);
        }
        data.roomIndex = roomId;
        GameData.GetInstance().SaveManager();
        GameManager.OnChangeManager(data);
        GameManager.instance.popupChoseManager.UpdateInfo();
        OnBack();
    }

    public void OnBack()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
    }
}
