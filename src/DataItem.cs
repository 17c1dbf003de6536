using UnityEngine;

/// <summary>
/// item data
/// </summary>
[System.Serializable]
public class DataItem {
    /// <summary>
    /// 物品id
    /// </summary>
    public string m_id;
    /// <summary>
    /// 名字
    /// </summary>
    public string m_name;
    /// <summary>
    /// 图片
    /// </summary>
    public string m_texture;
    /// <summary>
    /// 描述
    /// </summary>
    public string m_des;
    public string m_productId;
    /// <summary>
    /// 商店价格
    /// </summary>
    public int m_storePrice;
    /// <summary>
    /// 原价，划掉的那个
    /// </summary>
    public int m_storePriceLJ;
    /// <summary>
    /// 默认价格
    /// </summary>
    [SerializeField]
    private int m_coinPrice = 100;
    public AntiCheat m_coinPriceSafe;
    /// <summary>
    /// 基础折扣
    /// </summary>
    public float m_discount = 1;

    public PurchasedItem m_purchaseEnum;
	
    /// <summary>
    /// This must run before m_coinPriceSafe is read. It copies the serialized m_coinPrice into the
    /// AntiCheat wrapper, and prices are read through that wrapper elsewhere.
    /// </summary>
    public void init()
    {
        m_coinPriceSafe = new AntiCheat(999999, 200);
        m_coinPriceSafe.RealValue = m_coinPrice;
    }

}
