/*
 * Hides the object it is attached to when Deactive is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopopShop : MonoBehaviour
{
	public void Deactive()
	{
		this.gameObject.SetActive(false);
	}	
}
