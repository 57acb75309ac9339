/*
 * Reveals a chest's contents one tap at a time. Init or InitDayReward credits the currency,
 * creates and saves the guardian cards and fills the summary list before anything is shown. Each
 * OnClick then reveals the next item: first the cards in listManager by step through OpenAChest,
 * then OpenGold, OpenTien, OpenHuyChuong and OpenSocks. canClick gates the taps; every reveal
 * clears it and AnimationState_Complete sets it again when the Spine open animation ends. When
 * nothing is left, the chest slides down and rewardView appears, and OnClose returns the pooled
 * items to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class PopupOpenChest : MonoBehaviour
{
	/// <summary>
	/// Card counts per rarity, rolled in Init; InitDayReward only resets them to zero, because it
	/// builds its cards from its argument.
	/// </summary>
	private int commonNumber;

	private int rareNumber;

	private int epicNumber;

	public SkeletonGraphic chestAnim;

	public SkeletonDataAsset[] dataAssets;

	public Text textName;

	public Text textRarelity;

	public Text textHP;

	public Text textControl;

	public Text textAbility;

	public Text textCardCount;

	public RectTransform stars;

	public Animator cardInfo;

	public List<ManagerData> listManager;

	public List<Transform> listManagerPrefabs;

	public Sprite[] rareLitySpr;

	public AvatarGen avatar;

	public Image imgRare;

	public Image imgVang;

	public GameObject contentGold;

	public GameObject contentCard;

	public Sprite sprVang;

	public Sprite sprTien;

	public Sprite sprHuyChuong;

	public Sprite sprSock;

	/// <summary>
	/// Index of the next card in listManager to reveal; once it reaches the count, taps move on to
	/// the currency totals.
	/// </summary>
	private int step;

	/// <summary>
	/// The totals below are still to be revealed; each Open coroutine zeroes its own, which is how
	/// OnClick's else-if chain moves on to the next kind.
	/// </summary>
	private double valueVang;

	private int valueGem;

	private int valueSock;

	private double valueHuyChuong;

	/// <summary>
	/// False until the first card reveal, which plays the longer first opening animation.
	/// </summary>
	private bool isOpen;

	/// <summary>
	/// When set, the coin step is shown twice, once for each half of the doubled amount
	/// InitDayReward credits.
	/// </summary>
	private bool doubleVang;

	public GameObject rewardView;

	public GameObject listReward;

	public GameObject itemCoin;

	public GameObject itemCash;

	public GameObject itemHuyChuong;

	public GameObject itemSock;

	public Text textCoin;

	public Text textCash;

	public Text textHuyChuong;

	public Text textSock;

	/// <summary>
	/// Selects the extra OnClose steps; Init clears it and InitDayReward sets it.
	/// </summary>
	private bool isDayReward;

	/// <summary>
	/// Blocks taps while an open animation plays; the final reveal leaves it false until the next
	/// Init.
	/// </summary>
	private bool canClick = true;

	public void OnClose()
	{
		// Despawns from the front until the list is empty, so every item spawned into listReward
		// goes back to the UI pool.
		while (this.listManagerPrefabs.Count > 0)
		{
			MyPool.DespawnObj("UI", this.listManagerPrefabs[0]);
			this.listManagerPrefabs.RemoveAt(0);
		}
		this.listManager.Clear();
		base.gameObject.SetActive(false);
		this.rewardView.SetActive(false);
		if (this.isDayReward)
		{
			GameManager.instance.currentView.SetActive(true);
			GameManager.instance.StartManagerTut();
			// Offers a rating on days 6, 11, 16 and so on, only when the player hasn't rated yet.
			if (!PopupRate.IsRate() && GameManager.instance.Day > 5 && GameManager.instance.Day % 5 == 1)
			{
				GameManager.instance.popupRate.Active();
			}
		}
	}

	public void OnClick()
	{
		if (!this.canClick)
		{
			return;
		}
		// Cards always come before currency; step advances only after the coroutine is started
		// with the current card.
		if (this.step < this.listManager.Count)
		{
			ManagerData manager = this.listManager[this.step];
			base.StartCoroutine(this.OpenAChest(manager));
			this.step++;
		}
		else if (this.valueVang != 0.0)
		{
			base.StartCoroutine(this.OpenGold());
		}
		else if (this.valueGem != 0)
		{
			base.StartCoroutine(this.OpenTien());
		}
		else if (this.valueHuyChuong != 0.0)
		{
			base.StartCoroutine(this.OpenHuyChuong());
		}
		else if (this.valueSock != 0)
		{
			base.StartCoroutine(this.OpenSocks());
		}
		else
		{
			// Nothing is left, so taps stay blocked while the chest tweens down and then
			// rewardView shows.
			this.canClick = false;
			this.cardInfo.gameObject.SetActive(false);
			LeanTween.moveLocalY(this.chestAnim.gameObject, -384f, 0.5f).setOnComplete(delegate
			{
				this.rewardView.SetActive(true);
			}).setEase(LeanTweenType.easeInOutCubic);
		}
		// The Open coroutines zero their value before their first yield, so by this point the step
		// just started is no longer counted.
		int currencySteps = 0;
		if (this.valueVang > 0.0)
		{
			currencySteps++;
		}
		if (this.valueGem > 0)
		{
			currencySteps++;
		}
		if (this.doubleVang)
		{
			currencySteps++;
		}
		if (this.valueHuyChuong > 0.0)
		{
			currencySteps++;
		}
		if (this.valueSock > 0)
		{
			currencySteps++;
		}
		// Example: 3 cards plus coins, first tap gives step 1 and currencySteps 1, so 3 - 1 + 1 = 2 items
		// remain.
		this.textCardCount.text = (this.listManager.Count - this.step + currencySteps).ToString();
	}

	private IEnumerator OpenTien()
	{
		this.contentGold.SetActive(true);
		this.contentCard.SetActive(false);
		this.cardInfo.gameObject.SetActive(false);
		this.textRarelity.text = this.valueGem.ToString();
		this.imgVang.sprite = this.sprTien;
		// Zeroed before the yield so OnClick's remaining count, computed right after
		// StartCoroutine, already excludes this step.
		this.valueGem = 0;
		this.textName.text = "Total cash";
		this.textRarelity.color = Color.green;
		this.canClick = false;
		// The end of this animation fires AnimationState_Complete, which re-enables taps.
		this.chestAnim.AnimationState.SetAnimation(0, "silver_open2", false);
		SoundManager.PlaySound("chest2");
		yield return new WaitForSeconds(0.2f);
		this.cardInfo.gameObject.SetActive(true);
		this.cardInfo.Play("gold_fly", 0, 0f);
	}

	private IEnumerator OpenHuyChuong()
	{
		this.contentGold.SetActive(true);
		this.contentCard.SetActive(false);
		this.cardInfo.gameObject.SetActive(false);
		this.textRarelity.text = Constant.ToDoubleString(this.valueHuyChuong);
		this.imgVang.sprite = this.sprHuyChuong;
		this.valueHuyChuong = 0.0;
		this.textName.text = "Total Medals";
		this.textRarelity.color = Color.red;
		this.canClick = false;
		this.chestAnim.AnimationState.SetAnimation(0, "silver_open2", false);
		SoundManager.PlaySound("chest2");
		yield return new WaitForSeconds(0.2f);
		this.cardInfo.gameObject.SetActive(true);
		this.cardInfo.Play("gold_fly", 0, 0f);
	}

	private IEnumerator OpenSocks()
	{
		this.contentGold.SetActive(true);
		this.contentCard.SetActive(false);
		this.cardInfo.gameObject.SetActive(false);
		this.textRarelity.text = this.valueSock.ToString();
		this.imgVang.sprite = this.sprSock;
		this.valueSock = 0;
		this.textName.text = "Total Socks";
		this.textRarelity.color = Color.red;
		this.canClick = false;
		this.chestAnim.AnimationState.SetAnimation(0, "silver_open2", false);
		SoundManager.PlaySound("chest2");
		yield return new WaitForSeconds(0.2f);
		this.cardInfo.gameObject.SetActive(true);
		this.cardInfo.Play("gold_fly", 0, 0f);
	}

	private IEnumerator OpenGold()
	{
		this.contentGold.SetActive(true);
		this.contentCard.SetActive(false);
		this.cardInfo.gameObject.SetActive(false);
		this.textRarelity.text = Constant.ToDoubleString(this.valueVang);
		this.imgVang.sprite = this.sprVang;
		// With doubleVang the first pass only clears the flag and keeps valueVang, so the next tap
		// shows the same amount again. Example: vang 100 doubled credits 200, shown as 100 twice.
		if (this.doubleVang)
		{
			this.doubleVang = false;
		}
		else
		{
			this.valueVang = 0.0;
		}
		this.textName.text = "Total coin";
		this.textRarelity.color = Color.yellow;
		this.canClick = false;
		this.chestAnim.AnimationState.SetAnimation(0, "silver_open2", false);
		SoundManager.PlaySound("chest2");
		yield return new WaitForSeconds(0.2f);
		this.cardInfo.gameObject.SetActive(true);
		this.cardInfo.Play("gold_fly", 0, 0f);
	}

	private IEnumerator OpenAChest(ManagerData aManager)
	{
		this.contentGold.SetActive(false);
		this.contentCard.SetActive(true);
		this.cardInfo.gameObject.SetActive(false);
		// Any other type leaves the sprite and the rarity text from the previous reveal.
		if (aManager.type == ManagerData.TYPE.COMMON)
		{
			this.imgRare.sprite = this.rareLitySpr[0];
			this.textRarelity.text = "Common Guardian";
			this.textRarelity.color = Color.white;
		}
		else if (aManager.type == ManagerData.TYPE.RARE)
		{
			this.imgRare.sprite = this.rareLitySpr[1];
			this.textRarelity.text = "Rare Guardian";
			this.textRarelity.color = new Color32(134, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		}
		else if (aManager.type == ManagerData.TYPE.EPIC)
		{
			this.imgRare.sprite = this.rareLitySpr[2];
			this.textRarelity.text = "Epic Guardian";
			this.textRarelity.color = new Color32(byte.MaxValue, 132, byte.MaxValue, byte.MaxValue);
		}
		this.avatar.Init(aManager);
		this.textName.text = aManager.name;
		this.textHP.text = aManager.GetHealth().ToString("N0");
		this.textControl.text = aManager.GetControl().ToString("N0");
		// Each point of manage adds 21 units of width to the star strip, so a value of 3 gives 63.
		this.stars.sizeDelta = new Vector2(21 * aManager.manage, this.stars.sizeDelta.y);
		this.textAbility.text = string.Empty;
		if (aManager.abilityType != ManagerData.TYPE_ABILITY.NONE)
		{
			this.textAbility.text += aManager.GetAbilityDes(aManager.abilityType, aManager.abilityRate);
		}
		if (aManager.abilityType1 != ManagerData.TYPE_ABILITY.NONE)
		{
			this.textAbility.text += "\n" + aManager.GetAbilityDes(aManager.abilityType1, aManager.abilityRate1);
		}
		this.canClick = false;
		// Only the first card plays the full opening, with a 1.3 s wait before the sound; later
		// reveals use the short reopen.
		if (!this.isOpen)
		{
			this.chestAnim.AnimationState.SetAnimation(0, "silver_open", false);
			this.isOpen = true;
			yield return new WaitForSeconds(1.3f);
			SoundManager.PlaySound("chest2");
		}
		else
		{
			this.chestAnim.AnimationState.SetAnimation(0, "silver_open2", false);
			SoundManager.PlaySound("chest2");
			yield return new WaitForSeconds(0.2f);
		}
		this.cardInfo.gameObject.SetActive(true);
		this.cardInfo.Play("card_fly", 0, 0f);
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
		// Matches the subscription made in Init and InitDayReward, so a closed popup no longer
		// reacts to Spine events.
		this.chestAnim.AnimationState.Complete -= AnimationState_Complete;
	}

	private void AnimationState_Complete(Spine.TrackEntry trackEntry)
	{
		// Only the open animations re-enable taps and switch to the open idle loop; the idle
		// loop's own completions are ignored.
		if (trackEntry.Animation.Name == "silver_open" || trackEntry.Animation.Name == "silver_open2")
		{
			this.canClick = true;
			this.chestAnim.AnimationState.SetAnimation(0, "silver_idleopen", true);
		}
	}

	public void Init(ShopItem.ItemType chestType, double vangValue)
	{
		this.isDayReward = false;
		this.valueVang = vangValue;
		this.valueGem = 0;
		this.valueHuyChuong = 0.0;
		this.doubleVang = false;
		// Coins are credited before anything is revealed, so closing early still keeps them.
		VangManager.GetInstance().AddVang(this.valueVang);
		base.gameObject.SetActive(true);
		this.chestAnim.rectTransform.anchoredPosition = Vector3.up * -384f;
		// The chest type's place after CHEST_PACK1 indexes dataAssets and must fall inside the array.
		this.chestAnim.SetSkeletonDataAsset(this.dataAssets[chestType - ShopItem.ItemType.CHEST_PACK1]);
		this.chestAnim.Initialize(true);
		this.chestAnim.AnimationState.Complete += AnimationState_Complete;
		this.cardInfo.gameObject.SetActive(false);
		this.chestAnim.AnimationState.SetAnimation(0, "silver_idle", true);
		this.step = 0;
		this.isOpen = false;
		this.canClick = true;
		this.commonNumber = 0;
		this.rareNumber = 0;
		this.epicNumber = 0;
		switch (chestType)
		{
		case ShopItem.ItemType.CHEST_PACK1:
		{
			this.rareNumber = 1;
			// Random.Range gives 0..999, so each roll is epic for 991..999 (0.9%), rare for
			// 941..990 (5%) and common otherwise; with the fixed rare this yields 5 cards.
			for (int k = 0; k < 4; k++)
			{
				int roll = UnityEngine.Random.Range(0, 1000);
				if (roll > 990)
				{
					this.epicNumber++;
				}
				else if (roll > 940)
				{
					this.rareNumber++;
				}
				else
				{
					this.commonNumber++;
				}
			}
			break;
		}
		case ShopItem.ItemType.CHEST_PACK2:
		{
			this.epicNumber = 1;
			// One epic is fixed, and each of 9 rolls is epic above 950 (4.9%), rare for 601..950
			// (35%) and common otherwise, giving 10 cards.
			for (int j = 0; j < 9; j++)
			{
				int roll = UnityEngine.Random.Range(0, 1000);
				if (roll > 950)
				{
					this.epicNumber++;
				}
				else if (roll > 600)
				{
					this.rareNumber++;
				}
				else
				{
					this.commonNumber++;
				}
			}
			break;
		}
		case ShopItem.ItemType.CHEST_PACK3:
		{
			this.epicNumber = 5;
			// Five epics are fixed, and each of 5 rolls is epic above 950 and rare otherwise, so
			// this pack never contains commons. Chest types not listed here get no cards.
			for (int i = 0; i < 5; i++)
			{
				int roll = UnityEngine.Random.Range(0, 1000);
				if (roll > 950)
				{
					this.epicNumber++;
				}
				else
				{
					this.rareNumber++;
				}
			}
			break;
		}
		}
		this.listManagerPrefabs = new List<Transform>();
		this.listManager = new List<ManagerData>();
		// Each card goes into both the local reveal list and the saved player list, so the two
		// lists share the same instances.
		for (int l = 0; l < this.commonNumber; l++)
		{
			ManagerData managerData = new ManagerData(ManagerData.TYPE.COMMON);
			this.listManager.Add(managerData);
			GameData.GetInstance().listManagerData.listManager.Add(managerData);
		}
		for (int m = 0; m < this.rareNumber; m++)
		{
			ManagerData managerData = new ManagerData(ManagerData.TYPE.RARE);
			this.listManager.Add(managerData);
			GameData.GetInstance().listManagerData.listManager.Add(managerData);
		}
		for (int n = 0; n < this.epicNumber; n++)
		{
			ManagerData managerData = new ManagerData(ManagerData.TYPE.EPIC);
			this.listManager.Add(managerData);
			GameData.GetInstance().listManagerData.listManager.Add(managerData);
		}
		// Saved before any reveal, so the cards are kept even if the popup is closed early.
		GameData.GetInstance().SaveManager();
		// The extra 1 counts the coin step, which valueVang always triggers here when it is
		// non-zero.
		this.textCardCount.text = (this.listManager.Count + 1).ToString();
		SoundManager.PlaySound("popup");
		// Logged as the shop variant; first_seasion is 1 while Splash.session is below 2.
		Parameter[] parameters = new Parameter[3]
		{
			new Parameter("screen", "shop"),
			new Parameter("ui", "open_chest"),
			new Parameter("first_seasion", (Splash.session < 2) ? 1 : 0)
		};
		Constant.LogFirebaseEvent("seasion_action", parameters);
		for (int i = 0; i < this.listManager.Count; i++)
		{
			// Pooled items are kept in listManagerPrefabs so OnClose can despawn them.
			Transform item = MyPool.SpawnObj("UI", "ManagerPrefab", this.listReward.transform);
			item.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one * 0.7f;
			item.GetComponent<ButtonManager>().Init(this.listManager[i]);
			this.listManagerPrefabs.Add(item);
		}
		// Only the coin row is shown, because Init sets no cash, medals or socks.
		this.textCoin.text = "+" + Constant.ToDoubleString(vangValue);
		this.itemCoin.SetActive(true);
		this.itemCash.SetActive(false);
		this.itemHuyChuong.SetActive(false);
		this.itemSock.SetActive(false);
	}

	public void InitDayReward(double vang, int gem, List<KeyValuePair<ManagerData.TYPE, int>> managers, double huychuong, bool doublev = false)
	{
		this.isDayReward = true;
		this.valueVang = vang;
		this.valueGem = gem;
		this.valueHuyChuong = huychuong;
		this.doubleVang = doublev;
		if (this.doubleVang)
		{
			// The doubled amount is credited in one go, while the reveal shows it as two equal
			// coin steps.
			VangManager.GetInstance().AddVang(this.valueVang * 2.0);
		}
		else
		{
			VangManager.GetInstance().AddVang(this.valueVang);
		}
		VangManager.GetInstance().TotalTien += gem;
		VangManager.GetInstance().TotalHuyChuong += this.valueHuyChuong;
		base.gameObject.SetActive(true);
		this.chestAnim.rectTransform.anchoredPosition = Vector3.up * -384f;
		this.chestAnim.SetSkeletonDataAsset(this.dataAssets[0]);
		this.chestAnim.Initialize(true);
		this.chestAnim.AnimationState.Complete += AnimationState_Complete;
		this.cardInfo.gameObject.SetActive(false);
		this.chestAnim.AnimationState.SetAnimation(0, "silver_idle", true);
		this.step = 0;
		this.isOpen = false;
		this.canClick = true;
		this.commonNumber = 0;
		this.rareNumber = 0;
		this.epicNumber = 0;
		this.listManagerPrefabs = new List<Transform>();
		this.listManager = new List<ManagerData>();
		this.listManager.Clear();
		for (int i = 0; i < managers.Count; i++)
		{
			// Builds each card from the given type and value pair rather than from a random roll.
			ManagerData managerData = new ManagerData(managers[i].Key, managers[i].Value);
			this.listManager.Add(managerData);
			GameData.GetInstance().listManagerData.listManager.Add(managerData);
		}
		GameData.GetInstance().SaveManager();
		int currencySteps = 0;
		if (this.valueVang > 0.0)
		{
			currencySteps++;
		}
		if (this.valueGem > 0)
		{
			currencySteps++;
		}
		if (this.doubleVang)
		{
			currencySteps++;
		}
		if (this.valueHuyChuong > 0.0)
		{
			currencySteps++;
		}
		if (this.valueSock > 0)
		{
			currencySteps++;
		}
		// Unlike Init, the count is computed from the flags, so the doubled coin counts as two
		// items.
		this.textCardCount.text = (this.listManager.Count + currencySteps).ToString();
		Parameter[] parameters = new Parameter[3]
		{
			new Parameter("screen", "mine"),
			new Parameter("ui", "open_chest"),
			new Parameter("first_seasion", (Splash.session < 2) ? 1 : 0)
		};
		Constant.LogFirebaseEvent("seasion_action", parameters);
		for (int j = 0; j < this.listManager.Count; j++)
		{
			Transform item = MyPool.SpawnObj("UI", "ManagerPrefab", this.listReward.transform);
			item.localPosition = Vector3.zero;
			item.localScale = Vector3.one * 0.7f;
			item.GetComponent<ButtonManager>().Init(this.listManager[j]);
			this.listManagerPrefabs.Add(item);
		}
		// The summary shows the full credited amount, which is double the amount each coin reveal
		// shows.
		if (this.doubleVang)
		{
			this.textCoin.text = "+" + Constant.ToDoubleString(this.valueVang * 2.0);
		}
		else
		{
			this.textCoin.text = "+" + Constant.ToDoubleString(this.valueVang);
		}
		this.itemCoin.SetActive(true);
		if (this.valueGem > 0)
		{
			this.itemCash.SetActive(true);
			this.textCash.text = "+" + this.valueGem;
		}
		else
		{
			this.itemCash.SetActive(false);
		}
		if (this.valueHuyChuong > 0.0)
		{
			this.itemHuyChuong.SetActive(true);
			this.textHuyChuong.text = "+" + Constant.ToDoubleString(this.valueHuyChuong);
		}
		else
		{
			this.itemHuyChuong.SetActive(false);
		}
		if (this.valueSock > 0)
		{
			this.itemSock.SetActive(true);
			this.textSock.text = "+" + this.valueSock;
		}
		else
		{
			this.itemSock.SetActive(false);
		}
	}
}
