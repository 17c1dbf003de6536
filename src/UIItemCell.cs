/*
 * One inventory grid cell showing an item's name, coin price, icon, owned count and discount
 * badge. setup must run first because the other methods read the stored item, and onClick forwards
 * the cell to whatever handler is assigned to m_click.
 */
using System;
using UnityEngine;

public class UIItemCell : MonoBehaviour {
    public UISprite m_texture;
    public UILabel m_name;
    public UILabel m_price;
    public UINumWithBg m_number;
    public UIForwardEvents m_drag;

    public GameObject m_discount;
    public UILabel m_discountNum;

    public TweenScale m_scaleTween;

    private DataItem m_item;
    public DataItem Data
    {
        get
        {
            return m_item;
        }
    }

    public Action<UIItemCell> m_click;

    public void setup(DataItem item)
    {
        m_item = item;
        m_name.text = Localization.Get(item.m_name);
        m_price.text = item.m_coinPriceSafe.RealValue.ToString();
        loadTexture();
        refreshNum();

        // Example: a discount of 0.8 shows the badge with "20%"; a value of 1 or more hides it.
        m_discount.SetActive(m_item.m_discount < 1);
        if (m_item.m_discount < 1)
        {
            m_discountNum.text = Mathf.RoundToInt((1 - m_item.m_discount) * 100) + "%";
        }
    }

    public void playScale()
    {
        m_scaleTween.ResetToBeginning();
        m_scaleTween.Play(true);
    }

    public void loadTexture()
    {
        m_texture.spriteName = m_item.m_texture;
    }
    public void refreshNum()
    {
        m_number.setNum(DataManager.Instance.getItemNumber(m_item.m_id));
    }

	void Start () {
	
	}
    public void onClick()
    {
        if (m_click != null)
        {
            m_click(this);
        }
    }
	void Update () {
	
	}
}
