/*
 * Shows a yes/no dialog with a title and message and keeps the two callbacks. Either button hides
 * and unregisters the dialog and runs its callback, if one was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupConfirm : MonoBehaviour
{
    public Text textTitle, textMess;

    private Action yes;
    private Action no;

    public void Init(string title, string mess, Action OnYes, Action OnNo = null)
    {
        SoundManager.PlaySound("popup");
        gameObject.SetActive(true);
        textTitle.text = title;
        textMess.text = mess;
        yes = OnYes;
        no = OnNo;
		GameManager.instance.SetPopup(gameObject);
	}

    public void OnYesClick()
    {
        gameObject.SetActive(false);
		GameManager.instance.RemovePopup(gameObject);
        if (yes != null)
            yes();
    }

    /// <summary>
    /// The no callback runs before RemovePopup. Yes unregisters first.
    /// </summary>
    public void OnNoClick()
    {
        gameObject.SetActive(false);
        if (no != null)
            no();
		GameManager.instance.RemovePopup(gameObject);
	}
}
