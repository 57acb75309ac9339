/*
 * Runs the bottom tab bar: one button per TAB, with the static current pointing at the selected
 * one. The MINE tab selects itself at Start. The other tabs stay locked with their icon hidden
 * until the manager tutorial flag is set or OnEnableImg unlocks them. A click on another tab swaps
 * the animations, tells GameManager to change scene and plays a sound, and any click then runs the
 * selected tab's action.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomButton : MonoBehaviour
{
	public static BottomButton current;

	public enum TAB { MANAGER, CHEST, MINE, RESET, MAP }
	public TAB buttonType;
	public Animator anim;
	public Image iconTab;
	private bool canClick = true;

	private void Start()
	{
		if (buttonType == TAB.MINE)
		{
			current = this;
			// Starts the select animation at 30% of its length.
			current.anim.Play("select", 0, 0.3F);
			canClick = true;
		}
		else
		{
			anim.Play("normal", 0, 1F);
			var isManagerTut = Constant.GetBoolPref("manager_tut", false);
			if (!isManagerTut)
			{
				canClick = false;
				iconTab.enabled = false;
			}
		}
	}

	public void OnEnableImg()
	{
		canClick = true;
		iconTab.enabled = true;
	}

	public void OnClick()
	{
		if (!canClick) return;
		if (current != this)
		{
			current.anim.Play("normal");
			current = this;
			current.anim.Play("select");

			GameManager.instance.OnChangeScene(buttonType);
			SoundManager.PlaySound("click");
		}

		// This also runs when the current tab is clicked again, so tapping MINE twice still jumps
		// to the monster room.
		current.OnButtonClick();
	}

	public void OnButtonClick()
	{
		switch (buttonType)
		{
			case TAB.CHEST:
				break;
			case TAB.MANAGER:
				break;
			case TAB.MAP:
				break;
			case TAB.MINE:
				OnMineClick();
				break;
			case TAB.RESET:
				break;
			default:
				break;
		}
	}

	void OnMineClick()
	{
		if (GameManager.instance.MonsterEvent != null)
		{
			// While a monster event is running, its mine moves to the event's room.
			var roomID = GameManager.instance.MonsterEvent.roomID;
			GameManager.instance.listMine[GameManager.instance.MonsterEvent.mineID].MoveToRoomIndex(roomID);
		}
	}
}
