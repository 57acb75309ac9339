/*
 * Sets the camera's vertical field of view at start so that a width of 10 units stays in view at a
 * distance of 10, whatever the aspect ratio.
 */
using UnityEngine;

public class CameraResize : MonoBehaviour {
    Camera thisCam;
    void Start () {
        thisCam = GetComponent<Camera>();
        float centerWidth = 10;
        float centerHeight = 10;

        // The vertical field of view is 2·atan((10/aspect)/20). For example, aspect 0.5 gives
        // 2·atan(1) = 90 degrees, and wider screens get a smaller angle.
        float height = centerWidth / thisCam.aspect;
        float tanHalfFov = height / (centerHeight * 2f);
        float rad = Mathf.Atan(tanHalfFov) * 2;
        float fov = rad / Mathf.Deg2Rad;
        thisCam.fieldOfView = fov;
    }
}
