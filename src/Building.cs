/*
 * Drives one building on the map. While enabled, it shows an upgrade arrow whenever VangManager's
 * TotalHuyChuong covers the next upgrade cost for its buildingType, and it keeps the arrow current
 * through the OnHuyChuongChanged event. It shows emptySpr until that skill has at least one
 * upgrade. FirstUnlock puts the house sprite back and spawns a pooled smoke puff, and Click passes
 * the type on to the map view.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
    public Transform colliderCheck;
    public Animator anim;
    public Constant.SKILL_TYPE buildingType;
    public GameObject arrow;
    public SpriteRenderer buildingModel;
    public Sprite emptySpr;
    public Sprite houseSpr;
    // Start is called before the first frame update
    void Start()
    {
        // Copies local y into z so that depth order follows the building's vertical placement.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.y);
    }

    private void OnEnable()
    {
        double cost = Constant.GetSkill_NextUpgradeCost(buildingType);
        arrow.SetActive(cost <= VangManager.GetInstance().TotalHuyChuong);
        // Subscribed on every enable; OnDisable and OnDestroy both unsubscribe, so enabling the
        // building again does not register the handler twice.
        VangManager.OnHuyChuongChanged += OnHuyChuongChanged;
        //Building
        if (houseSpr == null)
        {
            houseSpr = buildingModel.sprite;
        }
        int level = Constant.GetSkill_CurrentUpgradeTime(buildingType);
        if (level == 0)
        {
            buildingModel.sprite = emptySpr;
        }

    }

    public void FirstUnlock()
    {
        buildingModel.sprite = houseSpr;
        Transform smoke = MyPool.SpawnObj("GamePool", "SmokePuff");
        smoke.position = colliderCheck.transform.position;
    }

    void OnHuyChuongChanged()
    {
        double cost = Constant.GetSkill_NextUpgradeCost(buildingType);
        arrow.SetActive(cost <= VangManager.GetInstance().TotalHuyChuong);
    }

    private void OnDisable()
    {
        VangManager.OnHuyChuongChanged -= OnHuyChuongChanged;
    }

    private void OnDestroy()
    {
        VangManager.OnHuyChuongChanged -= OnHuyChuongChanged;
    }

    /// <summary>
    /// Restarts the Click animation from frame zero, then hands buildingType to
    /// mapView.OnClickReset.
    /// </summary>
    public void Click()
    {
        anim.Play("Click", 0, 0);
        GameManager.instance.mapView.OnClickReset(buildingType);
    }

    public void ShowAnim()
    {
        anim.Play("Click", 0, 0);
    }
}
