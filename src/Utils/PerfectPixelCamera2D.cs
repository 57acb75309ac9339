/*
 * Sets an orthographic camera's size from a reference resolution and pixels per unit, either
 * keeping the reference height fixed or fitting the reference width to the screen's aspect. It
 * runs once, in Awake, also in the editor.
 */
using UnityEngine;

namespace Utils
{
    [ExecuteInEditMode]
    public class PerfectPixelCamera2D : MonoBehaviour
    {
        [SerializeField]
        private int baseWidth = 1280;
        [SerializeField]
        private int baseHeight = 720;
        [SerializeField]
        private int pixelPerUnit = 100;

        [SerializeField]
        private PerfectPixelCamera2DBehaviour behaviour;
        private Camera pixelCamera;

        private int previousWidth;
        private int previousHeight;
        private PerfectPixelCamera2DBehaviour previousBehaviour;

        void Awake()
        {
            pixelCamera = GetComponent<Camera>();
            UpdateCamera();
        }

        void UpdatePreviousValues()
        {
            previousWidth = Screen.width;
            previousHeight = Screen.height;
            previousBehaviour = behaviour;
        }

        void UpdateCamera()
        {
            // Any other behaviour value leaves the camera size as it is.
            if (behaviour == PerfectPixelCamera2DBehaviour.MatchOnHeight)
            {
                MatchOnHeight();
            }
            else if (behaviour == PerfectPixelCamera2DBehaviour.MatchOnWidth)
            {
                MatchOnWidth();
            }
        }

        void MatchOnHeight()
        {
            // With 720 and 100 this gives 3.6, so 720 reference pixels fill the screen height at
            // any resolution.
            pixelCamera.orthographicSize = (((float)baseHeight) / 2) / pixelPerUnit;
        }

        void MatchOnWidth()
        {
            // Finds the height that keeps the reference width fully visible: 1280 on a 1920x1080
            // screen gives 720 and size 3.6; on 2340x1080 it gives about 591 and size about 2.95.
            float height = ((float)baseWidth) * Screen.height / Screen.width;
            pixelCamera.orthographicSize = (height / 2) / pixelPerUnit;
        }
    }
}
