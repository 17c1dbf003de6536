/*
 * Scene singleton that holds configuration objects (items, level backgrounds, tutorial, fog,
 * constants) and wraps the player's persisted values. Gold and item counts are read and written as
 * AntiCheat values through SaveDataInJson, and an item's count is its item_ entry minus a pending
 * consumption kept under itemc_. Every gold change made through addGold or subGold is also added
 * to m_checkCheatDict, a running-total table saved encrypted in PlayerPrefs. Purchases are checked
 * by a coroutine that posts the receipt to a server, calls addMoney only on a matching token and a
 * true status, then sends a confirm request. Instance is set in Awake and cleared in OnDestroy.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using JsonOrg;
using UnityEngine;

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// 实例
    /// </summary>
    private static DataManager m_instance;
    /// <summary>
    /// 使用物品id列表
    /// </summary>
    public string[] m_useItems;
    public bool[] m_itemsVisible;
    /// <summary>
    /// 可在商店中购买的物品
    /// </summary>
    public string[] m_storeItems;
    /// <summary>
    /// 所有物品
    /// </summary>
    public ItemDataBase m_allItems;
    /// <summary>
    /// Lv背景设置
    /// </summary>
    public LevelBGConfig m_levelBg;
    
    /// <summary>
    /// 教程数据信息
    /// </summary>
    public ToturialDB m_toturialDB;
    public FogSettings m_fogSettings;
    /// <summary>
    /// Tuning values that FlipMap reads through Instance for its flip, rotate, move and scale
    /// ranges.
    /// </summary>
    public Const m_const;

    public string[] m_maxHeartItem;
    /// <summary>
    /// Holds the bool under "cheat" plus one running integer total per key changed through
    /// changeCheckCheat. saveCheckCheat stores it encrypted.
    /// </summary>
    public Hashtable m_checkCheatDict = new Hashtable();
    public Color m_defaultTextColor;
    /// <summary>
    /// 1 coin = 1 heart
    /// </summary>
    public int m_totalCoin;
    /// <summary>
    /// While this is set, changeCheckCheatData waits one frame at a time before touching the table.
    /// </summary>
    public bool m_checkCheatLock;

    public float m_globalParticleScale = 1;

    public float m_originalScale = 1; // the original scale


    public static DataManager Instance
    {
        get { return DataManager.m_instance; }
    }

    void Awake()
    {
        // Instance is assigned before the item database and tutorial data are initialised and the
        // check table is loaded; components that read Instance earlier see null.
        DataManager.m_instance = this;
        m_allItems.init();
        m_toturialDB.init();
        loadCheckCheat();
    }

    public bool isMaxHeartItem(string id)
    {
        // Resolves the product id to an item first and then compares that item's m_id, so id is a
        // store product id, not an item id.
        DataItem it = getItemFromIap(id);
        for (int i = 0; i < m_maxHeartItem.Length; i++)
        {
            if (it.m_id == m_maxHeartItem[i])
            {
                return true;
            }
        }
        return false;
    }

    public DataItem getIapItem(string id)
    {
        for (int i = 0; i < m_allItems.m_items.Length; i++)
        {
            if (id == m_allItems.m_items[i].m_productId)
            {
                return m_allItems.m_items[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 总金币
    /// </summary>
    public int Gold
    {
        get
        {
            // Read afresh from the "gold" entry on every access, defaulting to 0.
            AntiCheat ac = new AntiCheat(0);
            SaveDataInJson.Instance.readAntiCheat("gold", ac, 0);
            return ac.RealValue;
        }
    }

    /// <summary>
    /// 花费金币
    /// </summary>
    public int PaidCoins
    {
        get
        {
            // Creates the PC key with 0 on first access, so a fresh install reports 0 paid coins.
            if (!PlayerPrefs.HasKey("PC"))
            {
                PlayerPrefs.SetInt("PC", 0);
            }
            return PlayerPrefs.GetInt("PC");
        }

        set { PlayerPrefs.SetInt("PC", value); }
    }

    public void addLocalGold(int num)
    {
        // localGold is kept apart from gold and is not recorded in m_checkCheatDict. Non-positive
        // amounts are ignored.
        if (num > 0)
        {
            AntiCheat ac = new AntiCheat(0);
            SaveDataInJson.Instance.readAntiCheat("localGold", ac, 0);
            ac.RealValue += num;
            SaveDataInJson.Instance.saveAntiCheat("localGold", ac);
        }
    }

    public void subLocalGold(int num)
    {
        if (num > 0)
        {
            // Unlike subGold, this subtracts without comparing the amount to the balance.
            AntiCheat ac = new AntiCheat(0);
            SaveDataInJson.Instance.readAntiCheat("localGold", ac, 0);
            ac.RealValue -= num;
            SaveDataInJson.Instance.saveAntiCheat("localGold", ac);
        }
    }

    /// <summary>
    /// 增加金币
    /// </summary>
    /// <param name="num"></param>
    public void addGold(int num)
    {
        if (num > 0)
        {
            AntiCheat ac = new AntiCheat(0);
            SaveDataInJson.Instance.readAntiCheat("gold", ac, 0);
            ac.RealValue += num;
            SaveDataInJson.Instance.saveAntiCheat("gold", ac);
            // Records the added amount: with a "gold" total of 100, addGold(20) makes it 120.
            changeCheckCheat("gold", num);
        }
    }

    /// <summary>
    /// 扣除金币
    /// 返回是否扣除成功
    /// </summary>
    /// <param name="num"></param>
    public bool subGold(int num)
    {
        if (num > 0)
        {
            AntiCheat ac = new AntiCheat(0);
            SaveDataInJson.Instance.readAntiCheat("gold", ac, 0);

            // Fails without writing anything when num is not positive or exceeds the balance. With
            // 50 gold, subGold(80) returns false and leaves 50.
            if (ac.RealValue >= num)
            {
                ac.RealValue -= num;
                SaveDataInJson.Instance.saveAntiCheat("gold", ac);
                changeCheckCheat("gold", -num);
                return true;
            }
        }
        return false;
    }

    void saveCheckCheat()
    {
        string checkCheat = JSON.JsonEncode(m_checkCheatDict);
        checkCheat = StringEncryption.EncryptAES(checkCheat, "abcdefgh", "abcdefgh");
        PlayerPrefs.SetString("checkCheat", checkCheat);
    }

    void loadCheckCheat()
    {
        if(PlayerPrefs.HasKey("checkCheat"))
        {
            string cc = PlayerPrefs.GetString("checkCheat");
            // A stored value that starts with '{' is taken as plain JSON and used as is; anything
            // else is decrypted first.
            if (cc[0] != '{')
            {
                cc = StringEncryption.DecryptAES(cc, "abcdefgh", "abcdefgh");
            }
            m_checkCheatDict = (Hashtable)JSON.JsonDecode(cc);
        }
        else
        {
            // A fresh table still gets "cheat" = false so that IsCheatUser can cast it.
            m_checkCheatDict["cheat"] = false;
        }
        
    }

    public void applyCheckCheat(JsonObject dict)
    {
    }

    public void clearCheckCheat()
    {
        // Keeps only the "cheat" flag, drops every running total and saves the result, holding the
        // lock meanwhile.
        m_checkCheatLock = true;
        object isCheat = m_checkCheatDict["cheat"];
        m_checkCheatDict.Clear();
        m_checkCheatDict["cheat"] = isCheat;
        saveCheckCheat();
        m_checkCheatLock = false;
    }

    public bool IsCheatUser
    {
        get
        {
            return (bool)m_checkCheatDict["cheat"];
        }
        set { m_checkCheatDict["cheat"] = value; }
    }

    public void changeCheckCheat(string key, int ins)
    {
        this.StartCoroutine(changeCheckCheatData(key, ins));

    }

    IEnumerator changeCheckCheatData(string key, int ins)
    {
        while (m_checkCheatLock) { yield return null; }
        // Adds ins to the existing total for key, or starts it at ins, then saves the whole table
        // after every change.
        if (m_checkCheatDict.ContainsKey(key))
        {
            m_checkCheatDict[key] = (int)m_checkCheatDict[key] + ins;
        }
        else
        {
            m_checkCheatDict[key] = ins;
        }
        saveCheckCheat();
    }

    public void checkPurchase(PurchasableItem item, string receipt)
    {
        this.StartCoroutine(doCheckPurchase(receipt, item.Id, item.localizedPriceString));
    }

    public IEnumerator doCheckPurchase(string receipt, string product, string price)
    {
        // The server address comes from the PAY_SERVER environment variable, with a fixed
        // fallback.
        string url = Environment.GetEnvironmentVariable("PAY_SERVER") ?? "http://203.0.113.17:8084/app/invite";
        string app = "ff";
        byte[] tokenBytes = new byte[4];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(tokenBytes);
        }
        // Random request token in 10000000..99989999: the random uint modulo 89990000, plus
        // 10000000. For example, a remainder of 5 gives 10000005. The reply must echo this token
        // back.
        string token = (10000000 + (int)(BitConverter.ToUInt32(tokenBytes, 0) % 89990000u)).ToString();
        string op = "check";
        WWWForm form = new WWWForm();
        Hashtable t = new Hashtable();
        t.Add("AppID", app);
        t.Add("opid", op);
        t.Add("DeviceID", GlobalVars.GetDeviceID());
        
        t.Add("ProductID", product);
        t.Add("Price", price);
        t.Add ("Token", token);
        t.Add("Receipt",receipt);
        form.AddField("data", JSON.JsonEncode(t));
        Debug.Log("check  " + product);
        WWW w = new WWW(url, form);
        yield return w;
        bool error = false;
        if (!string.IsNullOrEmpty(w.error))
        {
            Debug.Log(w.error);
            error = true;
        }
        else
        {
            Hashtable dict = (Hashtable)JSON.JsonDecode(w.text);
            
            // Success needs both a matching Token and a true VerifyStatus. Any request error,
            // token mismatch or false status hides the UIBuying window and ends the coroutine
            // without confirming.
            if(dict["Token"].ToString() == token)
            {
                if((bool)dict["VerifyStatus"])
                {
                    Debug.Log("server check purchase success");
                    CapsAppLaugher.Instance.mApp.addMoney(GlobalVars.PurchasingItemName, true, true);
                }
                else
                {
                    Debug.Log("server check purchase failed");
                    error = true;
                }
            }
            else
            {
                Debug.Log("server check purchase token unmatch");
                error = true;
            }
        }

        if(error)
        {
            UIWindow uw = UIWindowManager.Singleton.GetUIWindow("UIBuying");
            if(uw != null)
            {
                uw.HideWindow();
            }
            yield break;
        }

        op = "confirm";
        // The confirm request reuses the table after clearing it and sends only opid and Receipt;
        // its reply is not read.
        t.Clear();
        t.Add("opid", op);
        t.Add("Receipt", receipt);
        form = new WWWForm();
        form.AddField("data", JSON.JsonEncode(t));
        w = new WWW(url, form);
        yield return w;
    }

    IEnumerator doRestore()
    {
        // Posts a restore request with the app id and device id to the address from
        // PAY_RESTORE_SERVER or its fallback.
        string url = Environment.GetEnvironmentVariable("PAY_RESTORE_SERVER") ?? "http://203.0.113.208:8084/app/invite";
        string app = "ff";
        WWWForm form = new WWWForm();
        Hashtable t = new Hashtable();
        t.Add("AppID", app);
        t.Add("opid", "restore");
        t.Add("DeviceID", GlobalVars.GetDeviceID());
        form.AddField("data", JSON.JsonEncode(t));
        WWW w = new WWW(url, form);
        yield return w;
        Hashtable dict = (Hashtable)JSON.JsonDecode(w.text);
    }
    public void restoreFromServer()
    {
        this.StartCoroutine(doRestore());
    }

    public DataItem getItemById(string id)
    {
        DataItem it = null;
        m_allItems.m_dict.TryGetValue(id, out it);
        return it;
    }

    public DataItem getGoldKey(string level)
    {
        for (int i = 0; i < m_allItems.m_goldKey.Length; i++)
        {
            if (m_allItems.m_goldKey[i].m_id == level)
            {
                return m_allItems.m_goldKey[i];
            }
        }
        // Falls back to the first gold key when no entry's m_id equals level.
        return m_allItems.m_goldKey[0];
    }


    /// <summary>
    /// 获得物品的数量，考虑临时增减
    /// </summary>
    /// <param name="id"></param>
    public int getItemOldNumber(string id)
    {
        // Reads only the stored item_ count; unlike getItemNumber, it does not subtract the
        // pending itemc_ consumption.
        AntiCheat ac = new AntiCheat(0);
        SaveDataInJson.Instance.readAntiCheat("item_" + id, ac, 0);

        return ac.RealValue;
    }

    public int getItemNumber(string id)
    {
        AntiCheat ac = new AntiCheat(0);
        SaveDataInJson.Instance.readAntiCheat("item_" + id, ac, 0);

        // The net count is stored minus pending, so item_ 5 with itemc_ 2 gives 3.
        int num = ac.RealValue;
        SaveDataInJson.Instance.readAntiCheat("itemc_" + id, ac, 0);
        return num - ac.RealValue;
    }

    public int getItemChange(string id)
    {
        AntiCheat ac = new AntiCheat(0);
        SaveDataInJson.Instance.readAntiCheat("itemc_" + id, ac, 0);

       return ac.RealValue;
    }

    public void giveItem(string id, int n)
    {
        // Overwrites the stored count with n and leaves any pending itemc_ change in place.
        AntiCheat ac = new AntiCheat(0);
        ac.RealValue = n;
        SaveDataInJson.Instance.saveAntiCheat("item_" + id, ac);
    }

    /// <summary>
    /// 增加物品的数量
    /// </summary>
    /// <param name="id"></param>
    /// <param name="n"></param>
    public void addItemNumber(string id, int n)
    {
        // Folds the pending change into the stored count: item_ 5, itemc_ 2 and n 1 store 4 and
        // reset itemc_ to 0.
        int num = getItemNumber(id);
        num += n;
        AntiCheat ac = new AntiCheat(0);
        ac.RealValue = num;
        SaveDataInJson.Instance.saveAntiCheat("item_" + id, ac);

        ac = new AntiCheat(-110, 11);
        SaveDataInJson.Instance.readAntiCheat("itemc_" + id, ac, 0);
        // The stored count now holds the net count, so the pending change starts again from 0.
        ac.RealValue = 0;
        SaveDataInJson.Instance.saveAntiCheat("itemc_" + id, ac);
    }

    /// <summary>
    /// 清除道具变动
    /// </summary>
    /// <param name="id"></param>
    public void clearItemChange(string id)
    {
        // Deleting the pending change restores the net count to the stored item_ value.
        SaveDataInJson.Instance.DeleteKey("itemc_" + id, "ArkEncodingData");
    }

    public void clearAllItemChange()
    {
        for (int i = 0; i < m_useItems.Length; i++)
        {
            SaveDataInJson.Instance.DeleteKey("itemc_" + m_useItems[i], "ArkEncodingData");
        }
    }

    /// <summary>
    /// 减少物品的数量
    /// </summary>
    /// <param name="id"></param>
    /// <param name="n"></param>
    public void subItemNumber(string id, int n)
    {
        if (n > 0)
        {
            // Consumption accumulates in itemc_ instead of lowering item_. Non-positive n is
            // ignored.
            AntiCheat ac = new AntiCheat(-110, 11);
            SaveDataInJson.Instance.readAntiCheat("itemc_" + id, ac, 0);
            ac.RealValue += n;
            SaveDataInJson.Instance.saveAntiCheat("itemc_" + id, ac);
        }
    }

    public int getItemPrice(DataItem it, int num)
    {
        if (num > 0)
        {
            // Rounds up after applying discount and quantity: price 150, discount 0.75 and num 1
            // give 112.5, returned as 113. A num of 0 or less costs 0.
            return Mathf.CeilToInt(it.m_coinPriceSafe.RealValue * it.m_discount * num);
        }
        return 0;
    }

    public DataItem getUsedItem(int index)
    {
        DataItem it = null;
        // Returns null when the configured id has no entry in the item dictionary.
        m_allItems.m_dict.TryGetValue(m_useItems[index], out it);
        return it;
    }

    public DataItem getStoreItem(int index)
    {
        DataItem it = null;
        m_allItems.m_dict.TryGetValue(m_storeItems[index], out it);
        return it;
    }

    void OnDestroy()
    {
        DataManager.m_instance = null;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 由iap的ID获取物品
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public DataItem getItemFromIap(string id)
    {
        for (int i = 0; i < m_allItems.m_items.Length; i++)
        {
            if (m_allItems.m_items[i].m_productId == id)
            {
                return m_allItems.m_items[i];
            }
        }
        return null;
    }

    public DataItem getItemFromPurchase(PurchasedItem e)
    {
        for (int i = 0; i < m_allItems.m_items.Length; i++)
        {
            if (m_allItems.m_items[i].m_purchaseEnum == e)
            {
                return m_allItems.m_items[i];
            }
        }
        return null;
    }

    public DataItem getLeastMoneyItem(int coin)
    {
        DataItem result = null;
        for (int i = 0; i < m_allItems.m_items.Length; i++)
        {
            DataItem tempItem = m_allItems.m_items[i];
            // Considers only purchasable items (non-empty product id) whose coin price reaches
            // coin, and the cheapest one wins. For coin 120 and prices 100, 200 and 150, the 150
            // item is returned; ties keep the earlier item, and no match gives null.
            if (!string.IsNullOrEmpty(tempItem.m_productId))
            {
                if (tempItem.m_coinPriceSafe.RealValue >= coin)
                {
                    if ((result == null) || (result.m_coinPriceSafe.RealValue > tempItem.m_coinPriceSafe.RealValue))
                    {
                        result = tempItem;
                    }
                }
            }
        }
        return result;
    }
}
