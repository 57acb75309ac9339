/*
 * Shows a hand pointer while reset_time is 1. At start it needs TotalHuyChuong above 100, but on
 * each mine reset event it needs no total. Nothing here hides it again after start.
 */
using UnityEngine;

public class HandConfirm1 : MonoBehaviour
{
    public GameObject hand;
    void Start()
    {
        int resetTime = Constant.GetIntPref("reset_time", 0);
        if (resetTime == 1 && VangManager.GetInstance().TotalHuyChuong > 100)
        {
            hand.SetActive(true);
        } 
		else
		{
			 hand.SetActive(false);
		}
    }
    void OnResetMine()
    {
        int resetTime = Constant.GetIntPref("reset_time", 0);
        if(resetTime == 1)
       	{
           hand.SetActive(true);
        } 
    }
	
    void OnEnable()
    {
       // The handler stays subscribed only while enabled; removing it again in OnDestroy does no
       // harm.
       GameManager.OnResetMine += OnResetMine; 
    }
    void OnDisable()
    {
        GameManager.OnResetMine -= OnResetMine;            
    }
    void OnDestroy()
    {
        GameManager.OnResetMine -= OnResetMine;            
    }
}
