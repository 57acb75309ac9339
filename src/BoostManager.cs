/*
 * Keeps the timed boosts. Each boost is stored as an on flag and a count of seconds left in player
 * prefs, mirrored in the _isBoosts array indexed by BoostType. AddBoost switches a boost on and
 * starts a coroutine that ticks once a second, saves the seconds left and clears the boost when
 * they reach zero. Start restores active boosts from prefs and resumes their countdowns, and it
 * also schedules the chicken reward. DAMAGE and AUTO_TAP have no timer and end through
 * EndBoostDamage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoostManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; BtBoostTrial reads _isBoosts through it.
	/// </summary>
	public static BoostManager _instance;
	public RewardMoving chicken;
	public PopupReward chickenReward;
	public GameObject boostCoin;
	public GameObject boostDamage;
	public GameObject boostDog;

	public BtBoostTrial btDogTrial, btGunTrial;
	public Text textCoinTime;
	public Text textDogTime;

	public bool[] _isBoosts;
	private int[] _boostTime;
	private Coroutine[] _boostCountdowns;

	public static bool IsBoost(BoostType pType)
	{
		return Constant.GetBoolPref("boost_" + pType.ToString(), false);
	}

	public void AddBoost(BoostType pType)
	{
		Constant.SetBoolPref("boost_" + pType.ToString(), true);
		_isBoosts[(int)pType] = true;
		// A boost granted again while on restarts its countdown instead of running a second one.
		if (_boostCountdowns[(int)pType] != null)
			StopCoroutine(_boostCountdowns[(int)pType]);

        switch (pType)
        {
            case BoostType.CASH:
                // CASH gives 15 cash at once; its 4-hour timer only keeps the flag on.
                VangManager.GetInstance().TotalTien += 15;
                GameManager.instance.ShowMessage("Cash +15.");
                Constant.SetIntPref("boost_time_" + pType.ToString(), 4 * 60 * 60);
                _boostCountdowns[(int)pType] = StartCoroutine(CheckBoost(pType, 4 * 60 * 60));
                break;
            case BoostType.COIN:
                Constant.SetIntPref("boost_time_" + pType.ToString(), 60);
                GameManager.instance.ShowMessage("Boost actived. Your revenue will x40 times during 60s.");
                _boostCountdowns[(int)pType] = StartCoroutine(CheckBoost(pType, 60));
                // Room revenue is recomputed now that the flag is on, and the timer calls the same
                // event again when the boost ends.
                if (GameManager.OnUpdateRoomValue != null)
                {
                    GameManager.OnUpdateRoomValue();
                }
                boostCoin.SetActive(true);
                break;
            case BoostType.DAMAGE:
                GameManager.instance.ShowMessage("Boost actived. Your tap damage will increase 50% on the next fight.");
                boostDamage.SetActive(true);
                break;
            case BoostType.DOG:
                Constant.SetIntPref("boost_time_" + pType.ToString(), 5 * 60);
                GameManager.instance.ShowMessage("You are hiring dogs in 5 minutes.");
                _boostCountdowns[(int)pType] = StartCoroutine(CheckBoost(pType, 5 * 60));
                boostDog.SetActive(true);
                break;
            case BoostType.AUTO_TAP:
                GameManager.instance.ShowMessage("You are hiring guns for the next fight.");
                if (GameManager.OnBoostGunChange != null) GameManager.OnBoostGunChange();
                break;
            default:
                break;
        }
    }

	public void EndBoostDamage()
	{
		if (_isBoosts[(int)BoostType.DAMAGE])
		{
			_isBoosts[(int)BoostType.DAMAGE] = false;
			Constant.SetBoolPref("boost_" + BoostType.DAMAGE.ToString(), false);
			boostDamage.SetActive(false);
		}

		if (_isBoosts[(int)BoostType.AUTO_TAP])
		{
			_isBoosts[(int)BoostType.AUTO_TAP] = false;
			Constant.SetBoolPref("boost_" + BoostType.AUTO_TAP.ToString(), false);
			if (GameManager.OnBoostGunChange != null) GameManager.OnBoostGunChange();
			btGunTrial.gameObject.SetActive(true);
		}
	}

	private void Awake()
	{
		_instance = this;
		// The arrays are sized here, before any Start or OnEnable can index them. MAX gives their
		// length, so new boost types must go before MAX.
		_isBoosts = new bool[(int)BoostType.MAX];
		_boostTime = new int[(int)BoostType.MAX];
		_boostCountdowns = new Coroutine[(int)BoostType.MAX];
	}

	public void ActiveBoughtDog()
	{
		boostDog.gameObject.SetActive(true);
		textDogTime.text = "∞";
	}

	private void Start()
	{
		for (int i = 0; i < (int)BoostType.MAX; i++)
		{
			var type = (BoostType)i;
			_isBoosts[i] = IsBoost(type);
			if (_isBoosts[i])
			{
				// save time
				if (type != BoostType.DAMAGE)
				{
					// The countdown resumes from the seconds saved on the last tick, so time while
					// the game was closed is not counted. AUTO_TAP never saves a time, so it reads
					// 0, the loop never runs and the flag stays on until EndBoostDamage.
					_boostTime[i] = Constant.GetIntPref("boost_time_" + type.ToString(), 0);
					// remind time
					_boostCountdowns[i] = StartCoroutine(CheckBoost(type, _boostTime[i]));
				}

				if (type == BoostType.COIN)
				{
					// gfx active boost
					boostCoin.SetActive(true);
				}
                else if (type == BoostType.DOG)
                {
                    // gfx active boost
                    boostDog.SetActive(true);
                }
                else if (type == BoostType.DAMAGE)
                {
                    // gfx active boost
                    boostDamage.SetActive(true);
                }
            }
		}

		var isTut = Constant.GetBoolPref("monster_tut", false);
		if (isTut)
		{
			// The chicken reward starts 30 seconds after load, and only once the monster tutorial
			// is done.
			StartChicken(30);
		}

		if (GameManager.instance.isDogPack) ActiveBoughtDog();
	}

	// event custom chicken
	public void StartChicken(float time)
	{
		StartCoroutine(StartBonus(time));
	}

	IEnumerator StartBonus(float timeWaiting)
	{
		yield return new WaitForSeconds(timeWaiting);

		// After the first wait, this checks every 10 seconds until an ad is ready and no monster
		// event is running.
		while (!AdManager.IsReady() || GameManager.instance.MonsterEvent != null)
		{
			yield return new WaitForSeconds(10F);
		}

		chicken.Init();
	}

	IEnumerator CheckBoost(BoostType pType, int pTime)
	{
		while (pTime > 0)
		{
			yield return new WaitForSeconds(1);
			pTime--;

            if (pType == BoostType.COIN)
            {
                // COIN lasts 60 seconds, so a two-digit seconds field is enough: 59 shows 00:59.
                textCoinTime.text = "00:" + pTime.ToString("00");
            }
            else if (pType == BoostType.DOG)
            {
                // Seconds become mm:ss, so 299 gives 04:59.
                int m = pTime / 60;
                int s = pTime % 60;
                textDogTime.text = m.ToString("00") + ":" + s.ToString("00");
            }

            // Saving on each tick lets Start resume the countdown; at zero the flag is cleared
            // instead.
            if (pTime > 0)
			{
				Constant.SetIntPref("boost_time_" + pType.ToString(), pTime);
			}
			else
			{
				Constant.SetBoolPref("boost_" + pType.ToString(), false);
				//update menu
				_isBoosts[(int)pType] = false;
				if (pType == BoostType.COIN)
				{
					boostCoin.SetActive(false);
					if (GameManager.OnUpdateRoomValue != null)
					{
						GameManager.OnUpdateRoomValue.Invoke();
					}
				}
                else if (pType == BoostType.DOG)
                {
                    boostDog.SetActive(false);
                    // The trial button reappears only when the dog pack was not bought.
                    if(!GameManager.instance.isDogPack) btDogTrial.gameObject.SetActive(true);
                }
                else if (pType == BoostType.DAMAGE)
                {
                    boostDamage.SetActive(false);
                    if (GameManager.OnBoostGunChange != null) GameManager.OnBoostGunChange();
                }
            }
		}
	}

	/// <summary>
	/// The values index _isBoosts and _boostTime and form the pref keys through ToString, so
	/// renaming one leaves its saved state under the old key.
	/// </summary>
	public enum BoostType
	{
		COIN,   //0
		CASH,   //1
		DAMAGE, //2
        DOG,
		AUTO_TAP,
		MAX
	}
}
