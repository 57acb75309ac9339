/*
 * Shows the hand on every enable, only before any reset and from day 5 on.
 */
using UnityEngine;

public class HandConfirm : MonoBehaviour
{
	public GameObject hand;
	void OnEnable()
	{
		int resetTime = Constant.GetIntPref("reset_time", 0);
		if(resetTime == 0 && GameManager.instance.Day >= 5)
       	{
           hand.SetActive(true);
        } else
        {
			hand.SetActive(false);
		}
	}
	

    public void OnClick()
    {
		this.gameObject.SetActive(false);
	}
}
