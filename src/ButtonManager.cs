/*
 * A manager card: Init fills the name, level, avatar, star row and rarity frame from a
 * ManagerData, and a click opens the detail popup unless clicks were turned off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonManager : MonoBehaviour {
    public Text textName;
    public Text textLevel;
    public GameObject status;
    public Image rarelity;
    public Image rarelity1;
    public Image imgExp;

	public RectTransform starPoints;
    public AvatarGen avatar;

    ManagerData data;
    float expMax;
    bool canClick;
    public ManagerData Data
    {
        get { return data; }
        set { data = value; }
    }

    public void Init(ManagerData pData, bool pCanClick = true)
    {
        Data = pData;
        avatar.Init(data);
        textName.text = Data.name;
        textLevel.text = "Lv." + data.level;
        // The marker shows when the manager has a room, meaning roomIndex is 0 or more;
        // UpdateStatus refreshes it after an assignment changes.
        status.SetActive(data.roomIndex >= 0);

		// The star strip gets 21 pixels per manage point, so 3 gives a strip 63 by 23.
		starPoints.sizeDelta = new Vector2(21 * data.manage, 23);

        // The card is common unless it is RARE or EPIC, and the atlas must hold both a _1 and a _2
        // sprite for each.
        string color = "ui_card_common";
        if (data.type == ManagerData.TYPE.RARE) color = "ui_card_rare";
        else if (data.type == ManagerData.TYPE.EPIC) color = "ui_card_epic";
        rarelity.sprite = GameManager.instance.gameAtlas.GetSprite(color + "_2");
        rarelity1.sprite = GameManager.instance.gameAtlas.GetSprite(color + "_1");

        expMax = data.GetExpNextLevel();
        // The experience bar fill uses float division, so 50 of 200 gives 0.25.
        imgExp.fillAmount = data.exp / expMax;
        canClick = pCanClick;
    }

    public void OnClickDetail()
    {
        if (!canClick) return;
        GameManager.instance.popupManagerDetail.Init(data, GameManager.instance.roomIDAssign, false, false);
        GameManager.instance.AddTapEffect();
    }

    public void UpdateStatus()
    {
        status.SetActive(data.roomIndex>=0);
    }
}
