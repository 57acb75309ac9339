/*
 * Shows the gun animation that matches GameManager.instance.gunPackLevel by activating one element
 * of gunAnims. Start makes the first selection. After that, the OnBoostGunChange event and each
 * re-enable swap the active gun, but only when the level has changed.
 */
using UnityEngine;

public class RoomView : MonoBehaviour {
    public Animator warning;
    public Animator gun;
    public GameObject gunView;
    public ParticleSystem lightEffect;
    public ParticleSystem coinBoostEffect;
    public ParticleSystem gunEffect;
    public Transform gunParent;
    public Animator[] gunAnims;

    int currentGunLevel;
    bool isInitGun;

    private void Start()
    {
        Init();
    }

    void Init()
    {
        if (!isInitGun)
        {
            isInitGun = true;
            currentGunLevel = GameManager.instance.gunPackLevel;
            // Levels are 1-based: level 1 uses gunAnims[0].
            gun = gunAnims[currentGunLevel-1];
            gun.gameObject.SetActive(true);
        }
        else
        {
            if (currentGunLevel!=GameManager.instance.gunPackLevel)
            {
                currentGunLevel = GameManager.instance.gunPackLevel;
                // The previous gun is hidden before the new one is shown, so only one stays
                // active.
                gun.gameObject.SetActive(false);
                gun = gunAnims[currentGunLevel - 1];
                gun.gameObject.SetActive(true);
            }
        }
    }

    void OnGunChange()
    {
        Init();
    }

    private void OnEnable()
    {
        GameManager.OnBoostGunChange += OnGunChange;
        // Before Start has run, the first selection is left to Start.
        if (isInitGun)
        {
            Init();
        }
    }

    private void OnDisable()
    {
        // Unsubscribing in both OnDisable and OnDestroy stops the static event from calling a
        // disabled or destroyed view.
        GameManager.OnBoostGunChange -= OnGunChange;
    }

    private void OnDestroy()
    {
        GameManager.OnBoostGunChange -= OnGunChange;
    }
}
