/*
 * Hides a trial-offer button when its boost is already owned. STARTER hides once the start pack is
 * bought; DOG hides when the dog pack is bought or the dog boost is on; the tap-damage button
 * hides when the auto pack is bought or AUTO_TAP is on. The check runs at Start and again on every
 * enable, because BoostManager re-enables these buttons when a boost ends.
 */
using UnityEngine;

public class BtBoostTrial : MonoBehaviour
{
    public enum BOOST_TYPE { STARTER, DOG, TAP_DAMAGE}

    public BOOST_TYPE bType;

	private void Start()
	{
        if (bType == BOOST_TYPE.STARTER)
        {
            if (GameManager.instance.isStartPack) gameObject.SetActive(false);
            return;
        }

        if (bType == BOOST_TYPE.DOG)
        {
            if (GameManager.instance.isDogPack || BoostManager.IsBoost(BoostManager.BoostType.DOG))
                gameObject.SetActive(false);
            return;
        }

        //TAP_DAMAGE
        if (GameManager.instance.isAutoPack || BoostManager.IsBoost(BoostManager.BoostType.AUTO_TAP)) gameObject.SetActive(false);
    }


    private void OnEnable()
    {
        // OnEnable can run before GameManager has set its instance; in that case the check is left
        // to Start.
        if (GameManager.instance != null)
        {
            if (bType == BOOST_TYPE.STARTER)
            {
                if (GameManager.instance.isStartPack) gameObject.SetActive(false);
				return;
            }

            if (bType == BOOST_TYPE.DOG)
            {
                // Reads BoostManager's flags in memory, which match prefs once its Start has run.
                if (GameManager.instance.isDogPack || BoostManager._instance._isBoosts[(int)BoostManager.BoostType.DOG])
                    gameObject.SetActive(false);
				return;
			}

			//TAP_DAMAGE
			if (GameManager.instance.isAutoPack || BoostManager.IsBoost(BoostManager.BoostType.AUTO_TAP)) gameObject.SetActive(false);
		}
    }
}
