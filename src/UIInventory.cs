/*
 * Inventory panel that lists visible, unlocked items as cells and routes a click to the UIBuyItem
 * dialog. show rebuilds the cells in createList, blurs the game and refreshes textures and counts.
 * A cell click opens UIBuyItem with refreshNum as its callback and a fly target, which is either
 * the cell's own icon or the moon-scrap counter. refreshNum updates the moon-scrap label and every
 * cell count, and plays the scale tween on the cell holding the bought item. hide restores the map
 * buttons and blur once, and onTweenOver deactivates the panel only if it was not reopened during
 * the tween.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIInventory : MonoBehaviour {
    private static UIInventory m_instance;
    public static UIInventory Instance
    {
        get
        {
            return m_instance;
        }
    }
    public GameObject m_prefab;
    public GameObject m_prefabMoonScrap;
    public GameObject m_MoonScrapPos;
    public UIGrid m_grid;
    public ShowSimpleUIEffect m_pos;
    public Transform m_gridAnchor;
    public GameObject m_dragTran;

    public UILabel m_MoonScrapNum;
    
    public GameObject m_hideObj;
    public Action m_closeCallback;

    public bool m_isShow;
	void Awake()
	{
		m_instance = this;
        m_isShow = false;
        m_pos.CreateEffect();
	}

    void OnDestroy()
    {
        m_instance = null;
        // Cells hold delegates to this panel's methods; they are cleared here when the panel goes
        // away.
        foreach (UIItemCell it in m_cells)
        {
            it.m_click = null;
        }
    }
	void Start () {
        m_hideObj.SetActive(false);
	}

    public void onTweenOver()
    {
        if (!m_isShow)
        {
            m_hideObj.SetActive(false);
        }
    }

    public void refreshNum(DataItem it)
    {
        m_MoonScrapNum.text = GlobalVars.m_Player.m_MoonScrap.RealValue.ToString();
        for (int i = 0; i < m_cells.Count; i++)
        {
            m_cells[i].refreshNum();

            // Only the cell holding the bought item plays the scale tween; the null passed when
            // UIBuyItem closes just refreshes counts.
            if (m_cells[i].Data == it)
            {
                m_cells[i].playScale();
            }
        }
    }
	
	void Update () {
	
	}

    List<UIItemCell> m_cells = new List<UIItemCell>();

    public void show()
    {
        m_MoonScrapNum.text = GlobalVars.m_Player.m_MoonScrap.RealValue.ToString();
        m_isShow = true;
        m_hideObj.SetActive(true);
        m_pos.ShowEffect();

        createList();

        // 模糊
        CapsApplication.Singleton.BlurGameArea(true);

        for (int i = 0; i < m_cells.Count; i++)
        {
            m_cells[i].loadTexture();
            m_cells[i].refreshNum();
        }
    }

    public void onClose()
    {
        if (m_closeCallback != null)
        {
            m_closeCallback();
            m_closeCallback = null;
        }
        hide();
    }

    public void hide()
    {
        // The guard makes hide run once per show, so blur removal and the map buttons are not
        // repeated.
        if (m_isShow)
        {
            UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().ShowStoreAndMailBtn();
            CapsApplication.Singleton.BlurGameArea(false);
            m_isShow = false;
            m_pos.HideEffect(onTweenOver);
        }
    }

    public void createList()
    {
        // Old cells are destroyed on every call, so the list follows the current visibility and
        // unlock state.
        for (int i = 0; i < m_cells.Count; i++)
        {
            Destroy(m_cells[i].gameObject);
        }
        m_cells.Clear();
        for (int i = 0; i < DataManager.Instance.m_useItems.Length; i++)
        {
            DataItem it = DataManager.Instance.getUsedItem(i);
            // m_itemsVisible is indexed like m_useItems, and unlocks are checked against the last
            // available stage, AvailabeStageCount - 1.
            if (DataManager.Instance.m_itemsVisible[i] && DataManager.Instance.m_toturialDB.isUnlock(it.m_id, GlobalVars.AvailabeStageCount - 1))
            {
                GameObject cellObj;
                // The four moon-scrap packs use their own prefab and click handler.
                if (it.m_id == "MoonScrap_100" || it.m_id == "MoonScrap_1000" || it.m_id == "MoonScrap_5000" || it.m_id == "MoonScrap_10000")
                {
                    cellObj = NGUITools.AddChild(m_grid.gameObject, m_prefabMoonScrap);
                }
                else
                {
                    cellObj = NGUITools.AddChild(m_grid.gameObject, m_prefab);
                } 
                
                UIItemCell cell = cellObj.GetComponent<UIItemCell>();
                cell.setup(it);
                if (it.m_id == "MoonScrap_100" || it.m_id == "MoonScrap_1000" || it.m_id == "MoonScrap_5000" || it.m_id == "MoonScrap_10000")
                {
                    cell.m_click = onClickMoonScrap;
                }
                else
                {
                    cell.m_click = onClick;
                }

                cell.m_drag.target = m_dragTran;
                m_cells.Add(cell);


            }
        }

        // Asks the grid to lay out the new children.
        m_grid.repositionNow = true;
    }

    public void onClick(UIItemCell item)
    {
        // Example: with 99 already owned, a limit popup appears instead of the buy dialog;
        // moon-scrap packs skip this check.
        if (DataManager.Instance.getItemNumber(item.Data.m_id) >= 99)
        {
            UIPopup.Instance.show(Localization.Get("item_number_limit"), false, null, null);
        }
        else
        {
            UIBuyItem.Instance.show(item.Data, refreshNum);
            UIBuyItem.Instance.setFlyPosition(item.m_texture.transform);
        }
    }
    public void onClickMoonScrap(UIItemCell item)
    {
        UIBuyItem.Instance.show(item.Data, refreshNum);
        UIBuyItem.Instance.setFlyPosition(m_MoonScrapPos.transform);
    }
}
