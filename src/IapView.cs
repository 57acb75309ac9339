/*
 * Shows its view only during the recruitment tutorial and while no popup is open. It rechecks at
 * start and on each popup change event received while enabled.
 */
using UnityEngine;

public class IapView : MonoBehaviour {
    public GameObject view;

    void OnPopupChange() {
        if (GameManager.instance.tutorialView.isTutRecuitment)
        {
            view.SetActive(GameManager.instance.currentPopup.Count <= 0);
        }
        else {
            view.SetActive(false);
        }
    }

    void Start () {
        OnPopupChange();
    }
    void OnEnable()
    {
        GameManager.OnPopupChange += OnPopupChange;
    }
    void OnDisable()
    {
        GameManager.OnPopupChange -= OnPopupChange;
    }


    void OnDestroy() {
        GameManager.OnPopupChange -= OnPopupChange;
    }
}
