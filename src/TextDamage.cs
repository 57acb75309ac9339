/*
 * Shows colored floating text with a fly animation, then returns its transform to the "UI" pool
 * after a delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextDamage : MonoBehaviour
{
    public Animation anim;
    public Text textDisplay;

    public void Init(string text, Color clr, float timeOut = 1f)
    {
        textDisplay.text = text;
        textDisplay.color = clr;
        anim.Play("text_fly2");
        // Clearing pending Invokes stops an earlier timer from despawning a reused instance too
        // early.
        this.CancelInvoke();
        this.Invoke("Deactive", timeOut);
    }

    public void InitUpgrade(string text, Color clr)
    {
        textDisplay.text = text;
        textDisplay.color = clr;
        anim.Play("text_fly3");
        this.CancelInvoke();
        this.Invoke("Deactive", 1f);
    }

    private void Deactive()
    {
        MyPool.DespawnObj("UI", transform);
    }
}
