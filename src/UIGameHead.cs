using UnityEngine;

/// <summary>
/// The in-game top bar: the in-game items (ToturialDB's in-game unlocks) open at this stage, with
/// their counts; an item gifted during play flies into its slot.
/// </summary>
public class UIGameHead : UIWindow
{
	private Transform[] m_itemSlots = new Transform[3];

	public override void OnCreate()
	{
		base.OnCreate();
		for (int i = 0; i < m_itemSlots.Length; i++)
		{
			m_itemSlots[i] = UIToolkits.FindChild(mUIObject.transform, "Item" + i);
		}
	}

	public override void OnShow()
	{
		base.OnShow();
		refreshNum();
	}

	public void refreshNum()
	{
		UnlockItem[] items = DataManager.Instance.m_toturialDB.m_unlockItemsInGame;
		for (int i = 0; i < m_itemSlots.Length; i++)
		{
			bool open = i < items.Length && DataManager.Instance.m_toturialDB.isUnlock(items[i].m_id, GlobalVars.CurStageNum);
			m_itemSlots[i].gameObject.SetActive(open);
			if (open)
			{
				UIToolkits.FindComponent<UISprite>(m_itemSlots[i], "Icon").spriteName = DataManager.Instance.getItemById(items[i].m_id).m_texture;
				UIToolkits.FindComponent<UILabel>(m_itemSlots[i], "Num").text = DataManager.Instance.getItemNumber(items[i].m_id).ToString();
			}
		}
	}

	/// <summary>
	/// Flies the gift popup's icon to the slot of its item.
	/// </summary>
	public void startGetItemFly()
	{
		UIUnlockItem popup = UIUnlockItem.Instance;
		UnlockItem[] items = DataManager.Instance.m_toturialDB.m_unlockItemsInGame;
		for (int i = 0; i < items.Length && i < m_itemSlots.Length; i++)
		{
			if (items[i].m_id == popup.Data.m_id)
			{
				popup.m_fly.m_target = m_itemSlots[i];
			}
		}
		popup.m_fly.startFly();
	}
}
