using UnityEngine;
using UnityEngine.UI;

public class AnimatedOffset : MonoBehaviour
{
    Material mat;

    // Use this for initialization
    void Start()
    {
        mat = GetComponent<Image>().material;
    }

    // Update is called once per frame
    void Update()
    {
        mat.mainTextureOffset = new Vector2(Mathf.Repeat(Time.time/6f, 1f), 0);
    }
}
