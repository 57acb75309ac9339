/*
 * Shows and buys one upgrade level of the skill chosen by skillType. Init reads the stored level,
 * the next value and the next cost from Constant and fills the texts. Upgrade spends
 * TotalHuyChuong, stores the new level and value, calls Init again, then updates GameManager,
 * analytics, the map and Mission. While the item is enabled, OnChangeValue runs on every
 * OnHuyChuongChanged and swaps the two button sprites between their editor sprites and gray ones.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class ResetSkillItem : MonoBehaviour
{
	public Constant.SKILL_TYPE skillType;

	public Text textTitle;

	public Text textDes;

	public Text textPrice;

	public Text textUpgrade;

	public Image button1;

	public Image button2;

	private float nextUpgradeValue;

	private double upgradePrice;

	private int upgradeTime;

	private Sprite normal;

	private Sprite normal1;

	/// <summary>
	/// Maps a skill index to its display label; a value with no case returns an empty string.
	/// </summary>
	public static string GetSkillName(int skillType)
	{
		string result = string.Empty;
		switch ((Constant.SKILL_TYPE)skillType)
		{
		case Constant.SKILL_TYPE.TAP_DAMAGE:
			result = "Tap Damage";
			break;
		case Constant.SKILL_TYPE.VALUE_OFFLINE:
			result = "Offline Production";
			break;
		case Constant.SKILL_TYPE.VALUE_ONLINE:
			result = "Online Production";
			break;
		case Constant.SKILL_TYPE.TIME_OFFLINE:
			result = "Offline Time";
			break;
		case Constant.SKILL_TYPE.MANAGER_HP:
			result = "Manager's HP";
			break;
		case Constant.SKILL_TYPE.MANAGER_DAMAGE:
			result = "Manager's Damage";
			break;
		case Constant.SKILL_TYPE.PRISONER_NUMBER:
			result = "Prisoner Release";
			break;
		case Constant.SKILL_TYPE.HAPPY_VALUE:
			result = "Happy Mode";
			break;
		case Constant.SKILL_TYPE.UPGRADE_DISCOUNT:
			result = "Upgrade Discount";
			break;
		}
		return result;
	}

	private void Start()
	{
		Init();
	}

	public void Init()
	{
		// Everything is read fresh from Constant, so calling Init after a new level is stored
		// refreshes the cost, the description and the button state together.
		upgradeTime = Constant.GetSkill_CurrentUpgradeTime(skillType);
		nextUpgradeValue = Constant.GetSkill_NextUpgradeValue(skillType);
		upgradePrice = Constant.GetSkill_NextUpgradeCost(skillType);
		textDes.text = Constant.GetSkill_UpgradeDes(skillType, nextUpgradeValue);
		textPrice.text = Constant.ToDoubleString(upgradePrice);
		// The label shows the level being bought; a stored level of 2 reads "Level 3".
		textUpgrade.text = "Level " + (upgradeTime + 1);
		OnChangeValue();
	}

	public void Upgrade()
	{
		// This compares against the price cached by the last Init; when there are too few, the
		// else branch only focuses the map camera on this skill.
		if (VangManager.GetInstance().TotalHuyChuong >= upgradePrice)
		{
			VangManager.GetInstance().TotalHuyChuong -= upgradePrice;
			upgradeTime++;
			// The level and value are stored before Init so that Init reads the cost and value of
			// the level after this one.
			Constant.SetSkill_CurrentUpgradeTime(skillType, upgradeTime);
			Constant.SetSkill_CurrentUpgradeValue(skillType, nextUpgradeValue);
			Init();
			if (skillType == Constant.SKILL_TYPE.UPGRADE_DISCOUNT)
			{
				GameManager.OnChangUpgradeType();
			}
			if (skillType == Constant.SKILL_TYPE.VALUE_ONLINE)
			{
				// GameManager keeps its own copies of the production values, so they are copied
				// again after the store.
				GameManager.instance.valueOnline = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.VALUE_ONLINE);
			}
			if (skillType == Constant.SKILL_TYPE.VALUE_OFFLINE)
			{
				GameManager.instance.valueOffline = Constant.GetSkill_CurrentUpgradeValue(Constant.SKILL_TYPE.VALUE_OFFLINE);
			}
			Parameter[] parameters2 = new Parameter[3]
			{
				new Parameter("action_type", "upgrade"),
				new Parameter("skill_name", skillType.ToString()),
				new Parameter("current_upgrade", upgradeTime)
			};
			Constant.LogFirebaseEvent("abilities", parameters2);
			GameManager.instance.mapView.LevelUpBuilding(skillType);
			Parameter[] parameters3 = new Parameter[1]
			{
				new Parameter("upgrade_tower", skillType.ToString())
			};
			Constant.LogFirebaseEvent("world_map", parameters3);
			// This stored count goes up once for each successful upgrade of any skill and is sent
			// as a user property.
			int resetCount = Constant.GetIntPref("resetCount", 0);
			resetCount++;
			Constant.SetIntPref("resetCount", resetCount);
			Constant.LogUserProperty("total_abilities_upgrade", resetCount.ToString());
			if (GameManager.OnUpgradeResetSkill != null)
			{
				GameManager.OnUpgradeResetSkill(skillType);
			}
			Mission.BuildHouse(skillType);
		}
		else
		{
			GameManager.instance.mapView.CamForcus(skillType);
			Parameter[] parameters = new Parameter[1]
			{
				new Parameter("select_tower", skillType.ToString())
			};
			Constant.LogFirebaseEvent("world_map", parameters);
		}
	}

	public void OnChangeValue()
	{
		// The first call saves the sprites set in the editor so the gray sprites can be undone
		// later; this depends on normal staying null until then.
		if (normal == null)
		{
			normal = button1.sprite;
			normal1 = button2.sprite;
		}
		if (VangManager.GetInstance().TotalHuyChuong >= upgradePrice)
		{
			button1.sprite = normal;
			button2.sprite = normal1;
		}
		else
		{
			button1.sprite = GameManager.instance.buttonGray[0];
			button2.sprite = GameManager.instance.buttonGray[1];
		}
	}

	private void OnEnable()
	{
		VangManager.OnHuyChuongChanged += OnChangeValue;
	}

	private void OnDisable()
	{
		VangManager.OnHuyChuongChanged -= OnChangeValue;
	}

	private void OnDestroy()
	{
		// Unsubscribing again here covers destruction.
		VangManager.OnHuyChuongChanged -= OnChangeValue;
	}
}
