/*
 * Runs the reset screen. Init shows the medal reward, the day count and the prisoner count, and
 * enables confirm only after more than 5 days. OnClickConfirm opens a popup that calls Confirm,
 * which plays the approve animation, spawns ten medal effects that split the reward and resets the
 * mine. The medal total text follows OnHuyChuongChanged from Start onward.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class ResetView : MonoBehaviour
{
	public Text textPrison;

	public Text textDay;

	public Text textValue;

	public Text textMedal;

	public GameObject prisonView;

	public GameObject btConfirm;

	public GameObject btComfirmDisable;

	public GameObject approve;

	public Transform arrow;

	public Transform top;

	public Transform bottom;

	public Transform medalPoint;

	public BottomButton buttonMap;

	private int value;

	private double medal;

	public void Init(int pValue, int prison, int day)
	{
		value = pValue;
		bool isResetTut = Constant.GetBoolPref("reset_tut", false);
		if (!isResetTut)
		{
			// Until the "reset_tut" flag is set, 100 is added, so a pValue of 250 shows "+350".
			value += 100;
		}
		textValue.text = "+" + Constant.ToDoubleString(value);
		textDay.text = day + " days";
		textPrison.text = prison.ToString("N0");
		approve.SetActive(false);
		// A day count of 5 shows the disabled button and 6 shows the active one.
		btConfirm.SetActive(day > 5);
		btComfirmDisable.SetActive(day <= 5);
		// Only the y is moved, to the bottom marker; x and z stay.
		prisonView.GetComponent<RectTransform>().position = new Vector3(prisonView.transform.position.x, bottom.position.y, prisonView.transform.position.z);
		int resetTime = Constant.GetIntPref("reset_time", 0);
		Parameter[] parameters = new Parameter[3]
		{
			new Parameter("reset_time", resetTime),
			new Parameter("day", day),
			new Parameter("action_type", "view")
		};
		Constant.LogFirebaseEvent("reset", parameters);
	}

	public void Deactive()
	{
	}

	private void Start()
	{
		prisonView.GetComponent<RectTransform>().position = new Vector3(prisonView.transform.position.x, bottom.position.y, prisonView.transform.position.z);
		medal = VangManager.GetInstance().TotalHuyChuong;
		textMedal.text = Constant.ToDoubleString(medal);
		VangManager.OnHuyChuongChanged += OnHuyChuongChanged;
	}

	public void OnClickUpgrade()
	{
		WorldMap.isUpgrade = true;
		buttonMap.OnClick();
	}

	/// <summary>
	/// Confirm passes this view to each MedalEffect along with that effect's share.
	/// </summary>
	public void AddMedal(int pValue)
	{
		VangManager.GetInstance().TotalHuyChuong += pValue;
	}

	public void OnClickConfirm()
	{
		GameManager.instance.popupConfirm.Init("Warning", "All your cell in this Mine will be reset.\nDo you want to continue?", Confirm, null);
	}

	public void Confirm()
	{
		btConfirm.SetActive(false);
		approve.SetActive(true);
		approve.transform.localScale = Vector3.one * 3f;
		// With value 355, nine effects carry 35 each (315) and the last carries 35 + 5 = 40,
		// adding up to 355.
		int medalsPerEffect = value / 10;
		LeanTween.scale(approve, Vector3.one, 0.3f).setEase(LeanTweenType.easeInOutCubic).setOnComplete((System.Action)delegate
		{
			GetComponent<CameraShake>().Init(0.1f);
			for (int i = 0; i < 9; i++)
			{
				Transform medalEffect = MyPool.SpawnObj("UI", "Medal", base.transform);
				medalEffect.position = textValue.transform.position;
				medalEffect.GetComponent<MedalEffect>().Init(medalPoint.position, medalsPerEffect, this);
			}
			Transform lastMedalEffect = MyPool.SpawnObj("UI", "Medal", base.transform);
			lastMedalEffect.position = textValue.transform.position;
			lastMedalEffect.GetComponent<MedalEffect>().Init(medalPoint.position, medalsPerEffect + value % 10, this);
			// The mine is reset inside the callback, after the effects have been spawned.
			GameManager.instance.ResetMine();
		});
	}

	private void OnHuyChuongChanged()
	{
		medal = VangManager.GetInstance().TotalHuyChuong;
		textMedal.text = Constant.ToDoubleString(medal);
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	private void OnDestroy()
	{
		// The subscription is made in Start, so it is removed only here; OnEnable and OnDisable do
		// nothing.
		VangManager.OnHuyChuongChanged -= OnHuyChuongChanged;
	}
}
