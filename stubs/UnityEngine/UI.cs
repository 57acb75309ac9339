/*
 * Stand-in for UnityEngine.UI (Text, Image, RawImage, ScrollRect, LayoutRebuilder and their
 * UIBehaviour/Graphic bases) and the engine's RectTransform: the fields the game sets and reads,
 * no layout and no drawing.
 */
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition, sizeDelta, pivot = new Vector2(0.5f, 0.5f);
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        Material ownMaterial;
        public Color color = Color.white;
        // A UI object's transform is a RectTransform (Unity's RequireComponent): made so on first use.
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
        public Material material => ownMaterial ?? (ownMaterial = new Material());
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        // Sprites are blank placeholders without a pixel size: nothing to size to.
        public void SetNativeSize() { }
        public float pixelsPerUnit => 1;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class ScrollRect : EventSystems.UIBehaviour
    {
        public bool vertical = true;
        public void StopMovement() { }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
