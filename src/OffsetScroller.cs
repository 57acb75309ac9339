/*
 * Scrolls an Image material's main texture diagonally over time and restores the starting offset
 * when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffsetScroller : MonoBehaviour {
    public float scrollSpeed;
    private Vector2 savedOffset;

    // Use this for initialization
    void Start () {
        savedOffset = GetComponent<Image>().material.GetTextureOffset("_MainTex");
    }

    // Update is called once per frame
    void Update () {
        // Wraps into 0 to 1: with scrollSpeed 0.25, at 5 seconds the offset is -0.25 on both axes.
        float shift = Mathf.Repeat(Time.time * scrollSpeed, 1.0f);
        Vector2 offset = new Vector2(-shift, -shift);
        GetComponent<Image>().material.SetTextureOffset("_MainTex", offset);
    }

    void OnDisable()
    {
        GetComponent<Image>().material.SetTextureOffset("_MainTex", savedOffset);
    }
}
