/*
 * Shakes this object around its place for the given seconds, then puts it back.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public float shakeAmount = 10f;
    private float shakeDuration;
    private Vector3 originalPos;

    public void Init(float duration)
    {
        // Only an idle shake saves the rest position; a call during a shake keeps the first one,
        // so overlapping shakes still end at the true place. The new duration replaces what
        // remains.
        if (shakeDuration <= 0)
            originalPos = transform.localPosition;
        shakeDuration = duration;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            shakeDuration -= Time.deltaTime;
            if (shakeDuration > 0)
                transform.localPosition = originalPos + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * shakeAmount;
            else
                transform.localPosition = originalPos;
        }
    }
}
