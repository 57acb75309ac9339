/*
 * Works like TextDamage but drives a TextMeshPro label. It sets the text and color, plays
 * text_fly2 or text_fly3, and despawns to the "UI" pool.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextDamage1 : MonoBehaviour
{
    public Animation anim;
    public TextMeshPro textDisplay;

    /// <summary>
    /// timeOut is the number of seconds before despawning. InitUpgrade always uses one second.
    /// </summary>
    public void Init(string text, Color clr, float timeOut = 1f)
    {
        textDisplay.text = text;
        textDisplay.color = clr;
        anim.Play("text_fly2");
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
