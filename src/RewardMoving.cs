/*
 * Moves a clickable reward sideways between x -400 and 400 at 68 units per second, turning round
 * at the right edge at a new random height. It deactivates at the left edge, or at once while a
 * monster event runs, and asks BoostManager to start it again after 120 seconds.
 */
using UnityEngine;

public class RewardMoving : MonoBehaviour
{
	public float velocity;

	public Transform model;

	private bool isDone;

	private bool isClick;

	public void Init()
	{
		gameObject.SetActive(true);
		transform.localPosition = new Vector3(-400f, Random.Range(200, 600), 0f);
		velocity = 68f;
		model.localEulerAngles = Vector3.zero;
		isDone = false;
		isClick = false;
	}

	private void Start()
	{
		Init();
	}

	private void Update()
	{
		if (GameManager.instance.MonsterEvent != null)
		{
			Deactive();
			return;
		}
		if (isDone)
		{
			// After OnDone the speed is set to +200 each frame, so the reward heads right and
			// deactivates on reaching the right edge.
			velocity = 200f;
		}
		transform.localPosition += velocity * Vector3.right * Time.deltaTime;
		if (velocity > 0f)
		{
			if (transform.localPosition.x > 400f)
			{
				transform.localPosition = new Vector3(400f, Random.Range(200, 600), 0f);
				velocity = -68f;
				model.localEulerAngles = Vector3.up * 180f;
				if (isDone)
				{
					Deactive();
				}
			}
		}
		else if (transform.localPosition.x < -400f)
		{
			Deactive();
		}
	}

	public void OnClick()
	{
		if (!isDone)
		{
			SoundManager.PlaySound("chicken");
			// The first click initializes the reward; later clicks only show it again.
			if (!isClick)
			{
				BoostManager._instance.chickenReward.Init();
				isClick = true;
			}
			else
			{
				BoostManager._instance.chickenReward.gameObject.SetActive(true);
			}
		}
	}

	public void OnDone()
	{
		isDone = true;
	}

	private void Deactive()
	{
		gameObject.SetActive(false);
		BoostManager._instance.StartChicken(120f);
	}
}
