/*
 * Hides the hand pointer on click and opens the daily reward popup once.
 */
using UnityEngine;

public class HandCheck : MonoBehaviour
{
    public void OnClick() {
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
            GameManager.instance.popupDailyReward.AutoActive();
        }
    }
}
