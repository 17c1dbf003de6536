using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage details before play: title, target, move or time limit, stars won, and three pre-game
/// item slots (paint, moves or time, score) that can be taken along, or bought when none are left.
/// </summary>
public class UIStageInfo : UIWindow
{
	private UILabel m_title;
	private UILabel m_target;
	private UILabel m_limit;
	private Transform[] m_itemSlots = new Transform[3];
	private PurchasedItem[] m_items = new PurchasedItem[3];
	private bool[] m_selected = new bool[3];
	private StageToturialUI m_toturial;
	private PurchasedItem m_toturialItem;

	/// <summary>
	/// The items taken along into the stage last started; the game scene flies them in.
	/// </summary>
	public static List<PurchasedItem> m_takenItems = new List<PurchasedItem>();

	public override void OnCreate()
	{
		base.OnCreate();
		m_title = GetChildComponent<UILabel>("Title");
		m_target = GetChildComponent<UILabel>("Target");
		m_limit = GetChildComponent<UILabel>("Limit");
		for (int i = 0; i < m_itemSlots.Length; i++)
		{
			int index = i;
			m_itemSlots[i] = UIToolkits.FindChild(mUIObject.transform, "Item" + i);
			AddChildComponentMouseClick("Item" + i, delegate() { OnItemClicked(index); });
		}
		AddChildComponentMouseClick("PlayBtn", OnPlayClicked);
		AddChildComponentMouseClick("CloseBtn", OnCloseClicked);

		m_toturial = GetChildComponent<StageToturialUI>("Toturial");
		m_toturial.m_info = this;
		m_toturial.m_handTran = UIToolkits.FindChild(m_toturial.transform, "Hand");
		m_toturial.m_icon = GetChildComponent<UISprite>("ToturialIcon");
		m_toturial.m_num = GetChildComponent<UINumWithBg>("ToturialNum");
		AddChildComponentMouseClick("Toturial", m_toturial.onClick);
		m_toturial.gameObject.SetActive(false);
	}

	public override void OnShow()
	{
		base.OnShow();
		StageData data = GlobalVars.CurStageData;
		m_title.text = string.Format(Localization.Get("StageInfo_Title"), GlobalVars.CurStageNum);
		m_target.text = Localization.Get("StageInfo_Target_" + data.Target);
		if (data.StepLimit > 0)
		{
			m_limit.text = string.Format(Localization.Get("StageInfo_Steps"), data.StepLimit);
		}
		else
		{
			m_limit.text = string.Format(Localization.Get("StageInfo_Time"), data.TimeLimit);
		}
		for (int j = 1; j <= 3; j++)
		{
			UIToolkits.FindChild(mUIObject.transform, "Star" + j).gameObject.SetActive(GlobalVars.StageStarArray[GlobalVars.CurStageNum - 1] >= j);
		}

		m_items[0] = PurchasedItem.ItemPreGame_AddEatColor;
		m_items[1] = data.StepLimit > 0 ? PurchasedItem.ItemPreGame_AddStep : PurchasedItem.ItemPreGame_PlusTime;
		m_items[2] = PurchasedItem.ItemPreGame_ExtraScore;
		for (int i = 0; i < m_selected.Length; i++)
		{
			m_selected[i] = false;
		}
		m_toturial.gameObject.SetActive(false);
		refreshNum();

		// A stage reached for the first time may gift an item; its popup flies it into a slot here.
		if (UIUnlockItem.Instance != null)
		{
			UIUnlockItem.Instance.tryToshow(GlobalVars.CurStageNum);
		}
	}

	/// <summary>
	/// Shows each slot's count, lock and selection.
	/// </summary>
	public void refreshNum()
	{
		for (int i = 0; i < m_items.Length; i++)
		{
			DataItem item = DataManager.Instance.getItemFromPurchase(m_items[i]);
			bool unlocked = DataManager.Instance.m_toturialDB.isUnlock(item.m_id, GlobalVars.CurStageNum);
			UIToolkits.FindComponent<UISprite>(m_itemSlots[i], "Icon").spriteName = unlocked ? m_items[i].ToString() : "ItemLock";
			UILabel num = UIToolkits.FindComponent<UILabel>(m_itemSlots[i], "Num");
			num.text = DataManager.Instance.getItemNumber(item.m_id).ToString();
			num.gameObject.SetActive(unlocked);
			UIToolkits.FindChild(m_itemSlots[i], "Selected").gameObject.SetActive(m_selected[i]);
		}
	}

	/// <summary>
	/// The slot showing the item, or null when this stage shows no slot for it.
	/// </summary>
	public Transform getItemTrans(PurchasedItem item)
	{
		for (int i = 0; i < m_items.Length; i++)
		{
			if (m_items[i] == item)
			{
				return m_itemSlots[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Points the tutorial hand at the item's slot; tapping it takes the item along.
	/// </summary>
	public void startTouturial(PurchasedItem item)
	{
		Transform slot = getItemTrans(item);
		if (slot == null)
		{
			return;
		}
		m_toturialItem = item;
		m_toturial.gameObject.SetActive(true);
		m_toturial.setup(slot.localPosition, DataManager.Instance.getItemFromPurchase(item));
	}

	public void finishToturial()
	{
		m_toturial.gameObject.SetActive(false);
		for (int i = 0; i < m_items.Length; i++)
		{
			if (m_items[i] == m_toturialItem)
			{
				m_selected[i] = true;
			}
		}
		refreshNum();
	}

	private void OnItemClicked(int i)
	{
		DataItem item = DataManager.Instance.getItemFromPurchase(m_items[i]);
		if (!DataManager.Instance.m_toturialDB.isUnlock(item.m_id, GlobalVars.CurStageNum))
		{
			return;
		}
		if (DataManager.Instance.getItemNumber(item.m_id) > 0)
		{
			m_selected[i] = !m_selected[i];
			refreshNum();
		}
		else
		{
			UIBuyItem.Instance.show(item, delegate(DataItem bought) { refreshNum(); });
		}
	}

	/// <summary>
	/// Spends the items taken along and starts the stage.
	/// </summary>
	private void OnPlayClicked()
	{
		m_takenItems.Clear();
		for (int i = 0; i < m_items.Length; i++)
		{
			if (m_selected[i])
			{
				m_takenItems.Add(m_items[i]);
				DataManager.Instance.subItemNumber(DataManager.Instance.getItemFromPurchase(m_items[i]).m_id, 1);
			}
		}
		HideWindow();
		UIWindowManager.Singleton.GetUIWindow<UIFriendStageInfo>().HideWindow();
		CapsAppLaugher.Instance.changeSceneToGame();
	}

	public void OnCloseClicked()
	{
		HideWindow();
		UIWindowManager.Singleton.GetUIWindow<UIFriendStageInfo>().HideWindow();
		if (GlobalVars.Use3DMap)
		{
			MapController.Instance.Map.CameraMove(false);
		}
	}
}
