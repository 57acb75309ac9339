/*
 * Gives each cloud a random start phase and speed on its "cloud" animation, so the clouds drift
 * out of step.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    public RectTransform img;
    // Use this for initialization
    void Start()
    {
        GetComponent<Animator>().Play("cloud", 0, Random.Range(0f, 1f));
        GetComponent<Animator>().speed = Random.Range(0.25f, 0.5f);
    }

    void OnChangeY()
    {
        GetComponent<Animator>().speed = Random.Range(0.25f, 0.5f);
        // Integer Random.Range excludes its maximum, so the new height falls between 30 and 149.
        img.anchoredPosition = new Vector2(img.anchoredPosition.x, Random.Range(30, 150));
    }
}
