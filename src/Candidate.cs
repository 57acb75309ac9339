/*
 * Drives one candidate card. Init fills the name, stats, stars, rarity frame and skill icons from
 * a CandidateData, and DoUpdate, called from outside, ticks the countdown. Every exit (reject,
 * expiry or hire) first has the PopupCandidates controller drop the card, then returns the object
 * to the "UI" pool. Reject and hire also log a "recruit" event with status "0" or "1". Hiring goes
 * ahead only when a slot is free; otherwise a confirm popup offers to close the list and open the
 * first view button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Firebase.Analytics;

public class Candidate : MonoBehaviour
{
    public CandidateData aCandidate;
    /// <summary>
    /// Parsed once in Init, so DoUpdate does not re-parse the string on every tick.
    /// </summary>
    private DateTime startTime;
    public Text textName;
    public Text textHp;
    public Text textControl;
    public Text textCountDown;
    public RectTransform startPoints;
    public Image process;
    public Image skill1;
    public Image skill2;
    public PopupCandidates controller;
    public AvatarGen avatar;
    public Image imgRare1;
    public Image imgRare2;
    public void Init(CandidateData aData, PopupCandidates controller)
    {
        aCandidate = aData;
        avatar.Init(aCandidate.aManager);
        startTime = Convert.ToDateTime(aCandidate.startTime);
        this.controller = controller;
        textName.text = aCandidate.aManager.name;
        textHp.text = aCandidate.aManager.GetHealth().ToString();
        textControl.text = aCandidate.aManager.GetControl().ToString();
        // Shows one star child per point of manage. For example, manage 3 with five children
        // activates children 0 to 2, and the width becomes 21 * 3 = 63.
        for (int i = 0; i < startPoints.childCount; i++)
        {
            startPoints.GetChild(i).gameObject.SetActive(i < aCandidate.aManager.manage);
        }
        startPoints.sizeDelta = new Vector2(21 * aCandidate.aManager.manage, 23);
        // The common frame is the default, so any type other than RARE or EPIC keeps it; the "_2"
        // and "_1" suffixes pick the two frame layers.
        string addSpr = "ui_card_common";
        
        if (aCandidate.aManager.type == ManagerData.TYPE.RARE)
        {
            
            addSpr = "ui_card_rare";
        }
        else if (aCandidate.aManager.type == ManagerData.TYPE.EPIC)
        {
            addSpr = "ui_card_epic";
        }
        imgRare1.sprite = GameManager.instance.gameAtlas.GetSprite(addSpr + "_2");
        imgRare2.sprite = GameManager.instance.gameAtlas.GetSprite(addSpr + "_1");
        if (aCandidate.aManager.abilityType == ManagerData.TYPE_ABILITY.NONE)
        {
            skill1.gameObject.SetActive(false);
        }
        else
        {
            skill1.gameObject.SetActive(true);
            // iconSkill is indexed by the enum's integer value, so the array order must match
            // ManagerData.SKILL.
            skill1.sprite = GameManager.instance.iconSkill[(int)aCandidate.aManager.abilityType];
        }
        if (aCandidate.aManager.abilityType1 == ManagerData.TYPE_ABILITY.NONE)
        {
            skill2.gameObject.SetActive(false);
        }
        else
        {
            skill2.gameObject.SetActive(true);
            skill2.sprite = GameManager.instance.iconSkill[(int)aCandidate.aManager.abilityType1];
        }
        
    }

    public void OnReject()
    {
        controller.OnRemoveCandidate(this);
        MyPool.DespawnObj("UI", this.transform);
        // aCandidate is still read after the card goes back to the pool, so despawning must leave
        // this field intact.
        Parameter[] parameters = {
                new Parameter ("type_guardian", aCandidate.aManager.type.ToString ()),
                new Parameter ("star_guardian", aCandidate.aManager.manage),
                new Parameter ("status", "0"),
                new Parameter ("skill01", aCandidate.aManager.abilityType.ToString ()),
                new Parameter ("skill02", aCandidate.aManager.abilityType1.ToString ())
            };
        Constant.LogFirebaseEvent("recruit", parameters);
    }

    public void DoUpdate()
    {
        var timeLeft = startTime - Constant.GetTimeNow();
        if (timeLeft.TotalSeconds > 0)
        {
            // Hours leaves out whole days, which a thirty-minute window never reaches. For
            // example, 1500 s left shows 0:25:00 and a fill of 1500 / 1800 ≈ 0.83.
            textCountDown.text = string.Format("{0}:{1:D2}:{2:D2}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
            process.fillAmount = (float)timeLeft.TotalSeconds / Constant.CANDIDATE_LEAVE_TIME;
        }
        else
        {
            // Expiry removes the card without logging any analytics event.
            Leave();
        }
    }
    void Leave()
    {
        controller.OnRemoveCandidate(this);
        MyPool.DespawnObj("UI", this.transform);
    }
    public void OnHire()
    {
        if (GameData.GetInstance().CanHireManager())
        {
            // The manager is added before the card is removed, and the mission progress is counted
            // only on a successful hire.
            GameData.GetInstance().AddaManager(aCandidate.aManager);
            controller.OnRemoveCandidate(this);
            MyPool.DespawnObj("UI", this.transform);
            Parameter[] parameters = {
                new Parameter ("type_guardian", aCandidate.aManager.type.ToString ()),
                new Parameter ("star_guardian", aCandidate.aManager.manage),
                new Parameter ("status", "1"),
                new Parameter ("skill01", aCandidate.aManager.abilityType.ToString ()),
                new Parameter ("skill02", aCandidate.aManager.abilityType1.ToString ())
            };
            Constant.LogFirebaseEvent("recruit", parameters);
            Mission.RecruitGuardian();
        }
        else
        {
            GameManager.instance.popupConfirm.Init("Out of Slot", "Do you need to visit Guardian Manager", OnYes, null);
        }
    }

    public void OnYes()
    {
        controller.gameObject.SetActive(false);
        // Hides the whole candidates popup and triggers the first view button, the destination the
        // confirm message offers.
        GameManager.instance.listButtonView[0].OnClick();
    }
}
