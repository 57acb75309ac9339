/*
 * Stand-in for EasyTouch (HedgehogTeam's touch-gesture plug-in): its settings and the gesture
 * events src/ subscribes to. Finger and ECamera are in src/HedgehogTeam. Host side: the start
 * raises a gesture with EasyTouch.RaiseSimpleTap / RaiseTouchDown / RaisePinch(Gesture); changes
 * of the cameras and pick settings print.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class BaseFinger
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public class Gesture : BaseFinger
    {
        public float deltaPinch;
    }

    public class EasyTouch : MonoBehaviour
    {
        public enum GestureType { }
        public enum SwipeDirection { }

        public delegate void TouchDownHandler(Gesture gesture);
        public delegate void SimpleTapHandler(Gesture gesture);
        public delegate void PinchHandler(Gesture gesture);
        public static event TouchDownHandler On_TouchDown;
        public static event SimpleTapHandler On_SimpleTap;
        public static event PinchHandler On_Pinch;

        static readonly List<Camera> touchCameras = new List<Camera>(); // ECamera is in src, so cameras only
        static LayerMask pickableLayers3D = 1;

        // Each change of the settings prints the new state.
        public static void AddCamera(Camera cam, bool guiCam = false)
        {
            if (!touchCameras.Contains(cam)) touchCameras.Add(cam);
            Debug.Log("EasyTouch cameras: " + string.Join(", ", touchCameras.ConvertAll(c => c.name)));
        }
        public static void RemoveCamera(Camera cam)
        {
            touchCameras.Remove(cam);
            Debug.Log("EasyTouch cameras: " + string.Join(", ", touchCameras.ConvertAll(c => c.name)));
        }
        public static void SetEnableAutoSelect(bool enable) => Debug.Log("EasyTouch auto-select: " + enable);
        public static void SetAutoUpdatePickedObject(bool value) => Debug.Log("EasyTouch auto-update picked object: " + value);
        public static LayerMask Get3DPickableLayer() => pickableLayers3D;
        public static void Set3DPickableLayer(LayerMask mask) => Debug.Log("EasyTouch 3D pickable layers: " + System.Convert.ToString(pickableLayers3D = mask, 2));

        // Host side: what the plug-in raises on a recognised gesture.
        public static void RaiseTouchDown(Gesture g) => On_TouchDown?.Invoke(g);
        public static void RaiseSimpleTap(Gesture g) => On_SimpleTap?.Invoke(g);
        public static void RaisePinch(Gesture g) => On_Pinch?.Invoke(g);
    }
}
