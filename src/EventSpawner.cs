/*
 * Turns animation event names into pooled effects. "smoke" spawns a dust puff, while "work1" and
 * "work2" spawn work effects, which switch to coin versions while a coin boost runs or the
 * Boost_Count pref is above zero. Every effect is parented three levels up and scaled to 0.2;
 * unknown names do nothing.
 */
using UnityEngine;

public class EventSpawner : MonoBehaviour
{
    public void CallAction(string name)
    {
        if (name.Equals("smoke"))
        {
            Transform effect = MyPool.SpawnObj("GamePool", "SmokeRun", transform.parent.parent.parent);
            effect.localScale = Vector3.one * 0.2f;
            effect.position = transform.position + Vector3.up * 0.5f;
            effect.right = transform.right;
        }
        else if (name.Equals("work2"))
        {
            string effectWork = "EffectWork1";
            int countCoin = Constant.GetIntPref("Boost_Count", 0);
            if (BoostManager.IsBoost(BoostManager.BoostType.COIN) || countCoin > 0)
            {
                effectWork = "EffectWorkCoin1";
            }
            Transform effect = MyPool.SpawnObj("GamePool", effectWork, transform.parent.parent.parent);
            effect.localScale = Vector3.one * 0.2f;
            // A negative parent x scale mirrors the model, so the effect's facing flips; its 1.5
            // offset stays up.
            if (transform.parent.localScale.x < 0)
            {
                effect.right = -transform.right;
                effect.position = transform.position + Vector3.up * 1.5f;
            }
            else
            {
                effect.right = transform.right;
                effect.position = transform.position + Vector3.up * 1.5f;

            }

        }else if (name.Equals("work1"))
        {
            string effectWork = "EffectWork2";
            int countCoin = Constant.GetIntPref("Boost_Count", 0);
            if (BoostManager.IsBoost(BoostManager.BoostType.COIN) || countCoin > 0)
            {
                effectWork = "EffectWorkCoin2";
            }
            Transform effect = MyPool.SpawnObj("GamePool", effectWork, transform.parent.parent.parent);
            effect.localScale = Vector3.one * 0.2f;
            // When mirrored, the 0.6 offset is taken along the flipped direction, so the effect
            // sits on the side the model visually faces.
            if (transform.parent.localScale.x < 0)
            {
                effect.right = -transform.right;
                effect.position = transform.position - transform.right * 0.6f;
            }
            else
            {
                effect.right = transform.right;
                effect.position = transform.position + transform.right * 0.6f;
            }
        }
    }
}
