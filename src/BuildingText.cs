/*
 * A label that follows a map object: Init sets the text and target, and each frame the target's
 * screen point in the map camera becomes a world point for the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingText : MonoBehaviour {
    public Text textMess;
    Transform target;
    public void Init(Transform pTarget, string txt)
    {
        textMess.text = txt;
        target = pTarget;
    }

    public void UpgradeText(string txt)
    {
        textMess.text = txt;
    }

    void Update()
    {
        if (target != null)
        {
            Vector3 p = GameManager.instance.mapView.mapCamera.WorldToScreenPoint(target.position + Vector3.up * 0.2f);
            // A fixed depth in front of the main camera, then a fixed z, keeps the label on one
            // plane; the 0.2 units of lift place it above the object.
            p.z = 8.7f;
            Vector3 worldP = Camera.main.ScreenToWorldPoint(p);
            worldP.z = -1.3f;
            transform.position = worldP;
        }
    }
}
