/*
 * Stand-in for TextMesh Pro: a TextMeshPro label keeps its text (color comes from Graphic);
 * nothing is drawn.
 */
namespace TMPro
{
    public class TextMeshPro : UnityEngine.UI.Graphic
    {
        public string text { get; set; }
    }
}
