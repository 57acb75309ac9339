/*
 * Shows health either by stretching a sprite's x scale or by an Image fill, whichever reference is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour {
    public SpriteRenderer process;
    public Image procesUI;
    public void Init(float maxHP, float currentHp,Color clr) {
        gameObject.SetActive(true);
        if (process != null)
            process.color = clr;
        if (procesUI != null)
            procesUI.color = clr;
    }
    public void UpdateHP(float currentHp)
    {
    }
	
	/// <summary>
	/// For example, rate 0.5 gives sprite x scale 0.475 and fillAmount 0.5.
	/// </summary>
	public void UpdateHpInstance(float rate)
	{
		if(process != null)
            process.transform.localScale = new Vector3(0.95f * rate, 0.7f, 1);
		if(procesUI!= null)
			procesUI.fillAmount = rate;
	}
}
