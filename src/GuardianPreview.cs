/*
 * Shows or hides its own GameObject through OnActive and OnBack.
 */
using UnityEngine;

public class GuardianPreview : MonoBehaviour
{
    public void OnActive()
    {
        gameObject.SetActive(true);
    }
    public void OnBack()
    {
        gameObject.SetActive(false);
    }
}
