/*
 * Drives the city map screen. Active shows the map camera and view, tweens the camera to one of
 * two framings chosen by the static isUpgrade flag, and logs entry to Firebase. While the
 * component is enabled, EasyTouch drags pan the camera inside fixed bounds, pinches change its
 * orthographic size, and taps on colliders tagged "building" call Click on that building.
 * CamForcus and LevelUpBuilding zoom in on the building of a given skill type. Disabling hides the
 * camera and view, drops the handlers and logs the exit.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moving the World Map
/// </summary>
public class WorldMap : MonoBehaviour
{
    /// <summary>
    /// Shows VangManager's TotalHuyChuong, refreshed on Active and on every OnHuyChuongChanged
    /// while enabled.
    /// </summary>
    public Text textHuyChuong;

    public Animator resetAnim;
    public GameObject resetView;

    public GameObject mapView;
    public Camera mapCamera;

    public Building[] buildingList;
    public ResetSkillItem[] resetList;
    /// <summary>
    /// Set outside this class before Active. When true, the next Active shows the whole map and
    /// logs position 1, then clears the flag so later entries fall back to CamShowMine.
    /// </summary>
    static public bool isUpgrade = false;

    void OnValueHuyChuongChanged()
    {
        this.textHuyChuong.text = Constant.ToDoubleString(VangManager.GetInstance().TotalHuyChuong);
    }

    // Use this for horizontal min and max.
    private Vector2 minPosition = new Vector2(-5.8f, -15.5f);
    /// <summary>
    /// Together with minPosition these are the map edges in the camera's local space. TouchDown
    /// shrinks them by half the view size, so the visible area stays inside and not just the
    /// centre.
    /// </summary>
    private Vector2 maxPosition = new Vector2(2.8f, 9.5f);
    public void Active()
    {
        textHuyChuong.text = Constant.ToDoubleString(VangManager.GetInstance().TotalHuyChuong);
        // Normalized time 1 jumps straight to the end of "city_down", so the map opens already in
        // that pose without playing it.
        resetAnim.Play("city_down", 0, 1);

        this.mapCamera.gameObject.SetActive(true);
        this.mapView.gameObject.SetActive(true);

        if (isUpgrade == false)
        {
            CamShowMine();
            Firebase.Analytics.Parameter[] FBParams = new Firebase.Analytics.Parameter[]
            {
                new Firebase.Analytics.Parameter("enter_worldmap", 1),
                new Firebase.Analytics.Parameter("position", 0),
            };
            Constant.LogFirebaseEvent("world_map", FBParams);
        }
        else
        {
            CamShowAll();
            isUpgrade = false;
            Firebase.Analytics.Parameter[] FBParams = new Firebase.Analytics.Parameter[]
            {
                new Firebase.Analytics.Parameter("enter_worldmap", 1),
                new Firebase.Analytics.Parameter("position", 1),
            };
            Constant.LogFirebaseEvent("world_map", FBParams);
        }
        for (int i = 0; i < resetList.Length; i++)
        {
            resetList[i].Init();
        }

    }

    public void CamShowAll()
    {
        // Cancelling every tween on the camera first stops an earlier move or zoom from fighting
        // this one. All framing and focus methods follow this pattern.
        LeanTween.cancel(this.mapCamera.gameObject);
        LeanTween.moveLocal(this.mapCamera.gameObject, new Vector3(-1.715f, -0.3f, -10f), .5f).setEase(LeanTweenType.easeInOutQuad);

        float preOrthographicSize = this.mapCamera.orthographicSize;
        // The size tweens from its current value, so there is no jump after a pinch.
        LeanTween.value(this.mapCamera.gameObject, preOrthographicSize, 9.8f, .5f).setOnUpdate((float value) =>
        {
            this.mapCamera.orthographicSize = value;
        });
    }

    public void CamShowMine()
    {
        LeanTween.cancel(this.mapCamera.gameObject);
        // A lower, tighter framing than CamShowAll: size 8.5 against 9.8.
        LeanTween.moveLocal(this.mapCamera.gameObject, new Vector3(-0.85f, -5.25f, -10f), .5f).setEase(LeanTweenType.easeInOutQuad);

        float preOrthographicSize = this.mapCamera.orthographicSize;
        LeanTween.value(this.mapCamera.gameObject, preOrthographicSize, 8.5f, .5f).setOnUpdate((float value) =>
        {
            this.mapCamera.orthographicSize = value;
        });
    }

    public void CamZoom()
    {
        LeanTween.cancel(this.mapCamera.gameObject);
        // Same size as CamShowAll but a slightly different centre; OnClickReset uses it.
        LeanTween.moveLocal(this.mapCamera.gameObject, new Vector3(-1.5f, 0.35f, -10f), .5f).setEase(LeanTweenType.easeInOutQuad);

        float preOrthographicSize = this.mapCamera.orthographicSize;
        LeanTween.value(this.mapCamera.gameObject, preOrthographicSize, 9.8f, .5f).setOnUpdate((float value) =>
        {
            this.mapCamera.orthographicSize = value;
        });
    }

    public void CamForcus(Constant.SKILL_TYPE skillType)
    {
        for (int i = 0; i < this.buildingList.Length; i++)
        {
            if (this.buildingList[i].buildingType == skillType)
            {
                LeanTween.cancel(this.mapCamera.gameObject);
                // Centres one unit below the building, so the building sits above the middle of
                // the screen. The move takes 0.3 s while the zoom takes 0.5 s.
                LeanTween.moveLocal(this.mapCamera.gameObject, new Vector3(this.buildingList[i].transform.localPosition.x, this.buildingList[i].transform.localPosition.y - 1f, -10f), .3f).setEase(LeanTweenType.easeInOutQuad);

                float preOrthographicSize = this.mapCamera.orthographicSize;
                // Size 4 is closer than a pinch can reach (6 to 9.8). ShowAnim runs only when the
                // zoom completes. The loop breaks right after, so i still indexes this building
                // when the callback reads it. Only the first building of the type is used.
                LeanTween.value(this.mapCamera.gameObject, preOrthographicSize, 4, .5f).setOnUpdate((float value) =>
                {
                    this.mapCamera.orthographicSize = value;
                }).setOnComplete(() => this.buildingList[i].ShowAnim());
                break;
            }
        }
    }

    private void EasyTouch_On_SimpleTap(Gesture gesture)
    {
        Vector3 pos = gesture.position;
        // The tap is turned into a world point through the camera reached via GameManager, and z
        // is zeroed onto the 2D plane.
        pos = GameManager.instance.mapView.mapCamera.ScreenToWorldPoint(pos);
        pos.z = 0f;
        // With a zero direction this acts as a point test, returning the 2D collider under the
        // tap, if any.
        RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero, 20f);
        if (hit.transform != null)
        {
            if (hit.transform.tag == "building")
            {
                // The tagged collider is a child; a building needs its Building component on that
                // collider's parent.
                hit.transform.parent.GetComponent<Building>().Click();
            }
        }
    }

    private void EasyTouch_On_Pinch(Gesture gesture)
    {
        // Scaled by 1/100 and subtracted, so a positive deltaPinch lowers the size. Example: size
        // 8 with deltaPinch 50 becomes 7.5, then is clamped to 6..9.8.
        float pinch = gesture.deltaPinch / 100;
        float size = this.mapCamera.orthographicSize;
        size -= pinch;
        size = Mathf.Clamp(size, 6, 9.8f);
        this.mapCamera.orthographicSize = size;
    }

    private void EasyTouch_On_TouchDown(Gesture gesture)
    {
        // The drag is scaled by 1/100 and subtracted from the camera position, so the map moves
        // with the finger.
        Vector2 delta = gesture.deltaPosition / 100;
        Vector2 position = new Vector2(this.mapCamera.transform.localPosition.x, this.mapCamera.transform.localPosition.y);
        float halfWidth = this.mapCamera.orthographicSize * this.mapCamera.aspect;
        float minHorizontal = minPosition.x + halfWidth;
        float maxHorizontal = maxPosition.x - halfWidth;

        float minVertical = minPosition.y + this.mapCamera.orthographicSize;
        float maxVertical = maxPosition.y - this.mapCamera.orthographicSize;
        position -= delta;

        // Example: at size 8.5 with aspect 0.5625 the half width is about 4.78, giving -1.02 as
        // min and -1.98 as max. Min exceeds max, so x stays put. At size 6 the range is -2.425 to
        // -0.575.
        if (minHorizontal < maxHorizontal)
        {
            position.x = Mathf.Clamp(position.x, minHorizontal, maxHorizontal);
        }
        else
        {
            position.x = this.mapCamera.transform.localPosition.x;
        }

        // The vertical span is 25 units and the largest pinch size is 9.8 (view height 19.6), so
        // min stays below max. At 9.8 the centre y lies in -5.7..-0.3.
        position.y = Mathf.Clamp(position.y, minVertical, maxVertical);
        // z is pinned at -10, as in every tween target, keeping the camera in front of the map.
        this.mapCamera.transform.localPosition = new Vector3(position.x, position.y, -10);

    }

    void OnEnable()
    {
        // Handlers exist only while enabled. OnDisable and OnDestroy remove them, and removing a
        // handler that is not attached does nothing.
        EasyTouch.On_TouchDown += EasyTouch_On_TouchDown;
        EasyTouch.On_Pinch += EasyTouch_On_Pinch;
        EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;
        VangManager.OnHuyChuongChanged += this.OnValueHuyChuongChanged;
    }

    void OnDisable()
    {
        // Skips objects that are unassigned or already gone.
        if (this.mapCamera != null)
        {
            this.mapCamera.gameObject.SetActive(false);
        }


        if (this.mapView != null)
        {
            this.mapView.gameObject.SetActive(false);
        }

        EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
        EasyTouch.On_Pinch -= EasyTouch_On_Pinch;
        EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
        // Sent on every disable, so each time the map is hidden one exit is logged.
        Firebase.Analytics.Parameter[] FBParams = new Firebase.Analytics.Parameter[]
        {
            new Firebase.Analytics.Parameter("exit_worldmap", 1 ),
        };
        Constant.LogFirebaseEvent("world_map", FBParams);
        VangManager.OnHuyChuongChanged -= this.OnValueHuyChuongChanged;
    }

    void OnDestroy()
    {
        VangManager.OnHuyChuongChanged -= this.OnValueHuyChuongChanged;
        EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
        EasyTouch.On_Pinch -= EasyTouch_On_Pinch;
        EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
    }

    public void OnClickReset(Constant.SKILL_TYPE pType)
    {
        // Plays "city_up" from its start. The ResetSkillItems are reinitialised again, as on
        // entry.
        resetAnim.Play("city_up", 0, 0);
        CamZoom();
        for (int i = 0; i < resetList.Length; i++)
        {
            resetList[i].Init();
        }
    }

    public void LevelUpBuilding(Constant.SKILL_TYPE pType)
    {
        for (int i = 0; i < this.buildingList.Length; i++)
        {
            if (this.buildingList[i].buildingType == pType)
            {
                LeanTween.cancel(this.mapCamera.gameObject);
                LeanTween.moveLocal(this.mapCamera.gameObject, new Vector3(this.buildingList[i].transform.localPosition.x, this.buildingList[i].transform.localPosition.y - 1f, -10f), .3f).setEase(LeanTweenType.easeInOutQuad);

                float preOrthographicSize = this.mapCamera.orthographicSize;
                // Unlike CamForcus, ShowAnim runs at once rather than after the zoom.
                LeanTween.value(this.mapCamera.gameObject, preOrthographicSize, 4, .5f).setOnUpdate((float value) =>
                {
                    this.mapCamera.orthographicSize = value;
                });
                this.buildingList[i].ShowAnim();
                if (Constant.GetSkill_CurrentUpgradeTime(pType) == 1)
                {
                    this.buildingList[i].FirstUnlock();
                }
                // The text sits half a unit above the building. It is converted to screen space
                // with the camera where it is now, before the tween moves it.
                GameManager.instance.OnShowText("Level Up!", this.mapCamera.WorldToScreenPoint(this.buildingList[i].transform.position + Vector3.up * .5f), Color.green);
                break;
            }
        }
    }

    public void OnClose()
    {
        // Time 0 plays "city_down" from its start, unlike Active, which jumps to its end.
        resetAnim.Play("city_down", 0, 0);
        CamShowAll();
    }
}
