/*
 * A coin a prisoner drops in happy mode, showing its value. Tapping the room collects it (a room
 * with a guardian collects it by itself a second later): it flies to the coin counter as a
 * CoinEffectCollect, which credits it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinEffect : MonoBehaviour
{
    public Text textValue;
    private double value;
    private bool isCollect;

    public void Init(double pValue, string text, bool autoCollect)
    {
        value = pValue;
        textValue.text = text;
        isCollect = false;
        if (autoCollect)
        {
            Invoke("OnCollect", 1);
        }
    }

    public void OnCollect()
    {
        // The room keeps a coin that collected itself in its list, so a later tap finds it again.
        if (isCollect)
            return;
        isCollect = true;
        CancelInvoke("OnCollect");
        Transform coin = MyPool.SpawnObj("UI", "CoinEffectCollect", GameManager.instance.textView);
        coin.position = transform.position;
        coin.GetComponent<CoinEffectCollect>().Init(GameManager.instance.coinIcon.transform.position, value);
        MyPool.DespawnObj("UI", transform);
    }
}
