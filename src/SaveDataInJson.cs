/*
 * Keeps the game's saved values in two in-memory hashtables, one for scalar and anti-cheat entries
 * and one for int arrays. Each table is persisted as JSON scrambled by encryptByte, written to a
 * PlayerPrefs string and to a backup file. The lazily built singleton loads both tables, runs
 * numbered migrations up to GlobalVars.m_VersionNum, wipes everything when the stored DeviceID
 * differs from this device, and seeds starting gold. Set and Get methods touch only the tables, so
 * nothing is written until SaveFile runs, directly or through callers such as DeleteKey,
 * addPurchaseIap and restoreIap.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using UnityEngine;

using System.Xml.Serialization;


public class SaveDataInJson
{
	
	/// <summary>
	/// Holds scalar values as strings, AntiCheat values as the ArrayList from toList, and the
	/// "buyed" purchase list; SaveFile persists it under "ArkEncodingData".
	/// </summary>
	public System.Collections.Hashtable m_ht = new System.Collections.Hashtable();
    /// <summary>
    /// Holds int arrays as ArrayLists of boxed ints; SaveFile persists it when given any key other
    /// than "ArkEncodingData".
    /// </summary>
    public System.Collections.Hashtable m_htArray = new System.Collections.Hashtable();
	
	
	private static SaveDataInJson m_instance;
    /// <summary>
    /// Set by UpdateTo2 after it has already wiped data for a different device, so the constructor
    /// skips its own DeviceID check during that same load.
    /// </summary>
    private bool isCheckedFlag = false;

	private SaveDataInJson()
	{
        // Both tables must be loaded before VersionCheck reads CurrentVersion, because the
        // migrations read and rewrite entries.
        JsonDataInit("ArkEncodingData");
        JsonIntArrayDataInit("ArkEncodingIntArrayData");
        VersionCheck();

        // After this wipe, VersionCheck starts again from version 0, because DeleteAll also
        // removed CurrentVersion; UpdateTo2 then stamps this device's ID anew.
        if (!isCheckedFlag && m_ht["DeviceID"].ToString() != GlobalVars.GetDeviceID())
        {
            Debug.Log("===Wrong DeviceID======");
            PlayerPrefs.DeleteAll();
            m_ht = new Hashtable();
            m_htArray = new Hashtable();
            VersionCheck();
        }

        // A fresh or wiped save gets its starting gold from DataManager, held only in memory until
        // the next SaveFile.
        if (!m_ht.ContainsKey("gold"))
        {
            AntiCheat ac = new AntiCheat(0);
            ac.RealValue = DataManager.Instance.m_const.m_startMoney;
            saveAntiCheat("gold", ac);
        }
    }

    public  static SaveDataInJson Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new SaveDataInJson();
            }

            return m_instance;
        }
    }

    /// <summary>
    /// Only updates m_ht; call SaveFile("ArkEncodingData") to persist.
    /// </summary>
    public void saveAntiCheat(string key, AntiCheat ac)
    {
        m_ht[key] = ac.toList();
    }

    /// <summary>
    /// A stored entry must be the ArrayList written by saveAntiCheat, since a plain string entry
    /// fails the cast; a missing key gives defaultValue instead.
    /// </summary>
    public void readAntiCheat(string key, AntiCheat ac, int defaultValue = 0)
    {
        if (m_ht.ContainsKey(key))
        {
            ArrayList array = (ArrayList)m_ht[key];
            ac.fromArrayList(array);
        }
        else
        {
            ac.RealValue = defaultValue;
        }
    }

    public void clearData()
    {
        m_ht.Clear();
        m_htArray.Clear();
    }
    /// <summary>
    /// Creates the "buyed" list on first use and appends the id, even if it is already listed. It
    /// then saves at once.
    /// </summary>
    public void addPurchaseIap(string id)
    {
        ArrayList list = null;
        if (!m_ht.ContainsKey("buyed"))
        {
            list = new ArrayList();
            m_ht.Add("buyed", list);
        }
        list = (ArrayList)m_ht["buyed"];

        list.Add(id);

        Debug.Log("addd   iapppppppppppp  " + id);

        SaveFile("ArkEncodingData");
    }

    /// <summary>
    /// Removes the first matching id in memory only; "buyed" must already exist, because a missing
    /// entry casts to null.
    /// </summary>
    public void removePurchaseIap(string id)
    {
        ArrayList list = (ArrayList)m_ht["buyed"];
        list.Remove(id);
    }

    /// <summary>
    /// Credits each recorded id through CapsApplication.addMoney, then empties the list and saves,
    /// so every record is credited once.
    /// </summary>
    public void restoreIap()
    {
        ArrayList list = null;
        if (!m_ht.ContainsKey("buyed"))
        {
            list = new ArrayList();
            m_ht.Add("buyed", list);
        }
        list = (ArrayList)m_ht["buyed"];
        Debug.Log(list.Count);
        foreach (string ss in list)
        {
            Debug.Log(ss);
            CapsApplication.Singleton.addMoney(ss, false,false);
        }

        list.Clear();
        SaveFile("ArkEncodingData");
    }

    //migrate stored data by version
    private void VersionCheck()
    {
        // A missing CurrentVersion counts as version 0, so every migration step runs for a new or
        // wiped save.
        if(!HasKeyInt("CurrentVersion"))
        {
            SetInt("CurrentVersion", 0);
        }

        int nowVer = GetInt("CurrentVersion");
        ResourceManager.m_needClearDownload = false;
        // Example: a stored 1 with m_VersionNum 5 runs steps 2, 3, 4 and 5. Steps 3 and 4 have no
        // case but still advance CurrentVersion. Any step sets m_needClearDownload.
        for (; nowVer < GlobalVars.m_VersionNum; nowVer++)
        {
            ResourceManager.m_needClearDownload = true;
            VersionUpdateTo(nowVer + 1);
        }
    }

    private void VersionUpdateTo(int VersionNum)
    {
        switch(VersionNum)
        {
            case 1:
                UpdateTo1();
                break;
            case 2:
                UpdateTo2();
                break;
            case 5:
                updateTo5();
                break;
        }
        // Recorded in m_ht only, so the next SaveFile of "ArkEncodingData" persists it.
        SetInt("CurrentVersion", VersionNum);
    }

    /// <summary>
    /// Folds each "itemc_" count into the matching "item_" count, then deletes the "itemc_" key;
    /// DeleteKey saves the table on each pass. Example: item 3 plus itemc 2 leaves item 5.
    /// </summary>
    private void updateTo5()
    {
        for (int i = 0; i < DataManager.Instance.m_useItems.Length; i++)
        {
            string itemKey = DataManager.Instance.m_useItems[i];

            AntiCheat item_i = new AntiCheat(0);
            readAntiCheat("item_" + itemKey, item_i, 0);

            AntiCheat item_c = new AntiCheat(-110, 11);
            readAntiCheat("itemc_" + itemKey, item_c, 0);

            item_i.RealValue += item_c.RealValue;
            saveAntiCheat("item_" + itemKey, item_i);

            DeleteKey("itemc_" + itemKey, "ArkEncodingData");
        }
    }
    /// <summary>
    /// Moves a legacy currency balance from its own PlayerPrefs key into m_ht["gold"] as a plain
    /// string and deletes the old keys. If only a plain "gold" pref exists, gold restarts at "0".
    /// Both branches save.
    /// </summary>
    private void UpdateTo1()
    {
        if (PlayerPrefs.HasKey("com.outlinegames.unibill.currencies.gold.balance"))
        {
            int gVal = 0;
            gVal = PlayerPrefs.GetInt("com.outlinegames.unibill.currencies.gold.balance");

            m_ht["gold"] = gVal.ToString();

            PlayerPrefs.DeleteKey("com.outlinegames.unibill.currencies.gold.balance");
            PlayerPrefs.DeleteKey("gold");
            SaveToPrefsWithEncode("ArkEncodingData");
        }
        else if (PlayerPrefs.HasKey("gold"))
        {
            m_ht["gold"] = 0.ToString();
            PlayerPrefs.DeleteKey("gold");
            SaveToPrefsWithEncode("ArkEncodingData");
        }
    }

    private void UpdateTo2()
    {
        // A missing or empty DeviceID is stamped with this device; a different one wipes all prefs
        // and both tables, then stamps this device.
        if(!HasKeyInt("DeviceID") || m_ht["DeviceID"].ToString() == string.Empty)
        {
            SetString("DeviceID", GlobalVars.GetDeviceID());
        }
        else if (m_ht["DeviceID"].ToString() != GlobalVars.GetDeviceID())
        {
            PlayerPrefs.DeleteAll();
            m_ht = new Hashtable();
            m_htArray = new Hashtable();
            SetString("DeviceID", GlobalVars.GetDeviceID());

            isCheckedFlag = true;
            Debug.Log("===Unpdate2===");
        }

        // Converts plain string counts into AntiCheat lists; int.Parse throws if a stored value is
        // not an integer string.
        for (int i = 0; i < DataManager.Instance.m_useItems.Length; i++)
        {
            AntiCheat ac = new AntiCheat(0);
            if (m_ht.ContainsKey("item_" + DataManager.Instance.m_useItems[i]))
            {
                ac.RealValue = int.Parse(m_ht["item_" + DataManager.Instance.m_useItems[i]].ToString());
                saveAntiCheat("item_" + DataManager.Instance.m_useItems[i], ac);
            }

        }

        if(m_ht.ContainsKey("gold"))
        {
            AntiCheat ac = new AntiCheat(0);
            ac.RealValue = int.Parse(m_ht["gold"].ToString());
            saveAntiCheat("gold",ac);
        }

        if (m_ht.ContainsKey("PlayerMoonScrap"))
        {
            AntiCheat ac = new AntiCheat(0);
            ac.RealValue = int.Parse(m_ht["PlayerMoonScrap"].ToString());
            saveAntiCheat("PlayerMoonScrap", ac);
        }
    }

    /// <summary>
    /// Returns true if the key is in PlayerPrefs or in m_ht, so a raw pref with the same name also
    /// counts.
    /// </summary>
    public bool HasKeyInt(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return true;
        }

        if (m_ht.Contains(key))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Same test as HasKeyInt, but checks m_htArray instead of m_ht.
    /// </summary>
    public bool HasKeyArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return true;
        }

        if (m_htArray.Contains(key))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// File.CreateText creates the file or truncates an existing one, so each call replaces the
    /// whole backup.
    /// </summary>
    private void CreateXML(string fileName, string thisData)
    {
        using (StreamWriter SW = File.CreateText(fileName))
        {
            SW.Write(thisData);
        }
    }

    /// <summary>
    /// Reads the whole file as text; File.OpenText throws if the path does not exist.
    /// </summary>
    private string LoadXML(string filePath)
    {
        StreamReader SR;
        SR = File.OpenText(filePath);
        string str = SR.ReadToEnd();
        SR.Close();
        return str;
    }

   
    /// <summary>
    /// "ArkEncodingData" selects m_ht and its backup file, and any other key selects m_htArray. The
    /// same scrambled string goes to the file and to PlayerPrefs, and PlayerPrefs.Save flushes it.
    /// </summary>
    public  void SaveFile(string prefskey)
    {
        string encoded;
        if ("ArkEncodingData" == prefskey)
        {
            encoded = JSON.JsonEncode(m_ht);
        }
        else
        {
            encoded = JSON.JsonEncode(m_htArray);
        }
        encoded = encryptByte(encoded);

        if ("ArkEncodingData" == prefskey)
        {
            CreateXML(Application.persistentDataPath + "/BloomBlastDataBakInt.dat", encoded);
        }
        else
        {
            CreateXML(Application.persistentDataPath + "/BloomBlastDataBakArray.dat", encoded);
        }
            
        PlayerPrefs.SetString(prefskey, encoded);
        PlayerPrefs.Save();
        
    }

    //start initial safe data from prefs, if prefs was empty, save back
    private void JsonDataInit(string prefsKey)
    {
        // On first run the key is absent, so the current empty table is written back, which
        // creates the entry for later loads.
        if (PlayerPrefs.HasKey(prefsKey))
        {
            string s = PlayerPrefs.GetString(prefsKey);
            string dataString =  decryptString(s);
            m_ht = (Hashtable)JSON.JsonDecode(dataString);
        }
        else
        {
            SaveToPrefsWithEncode(prefsKey);
        }
    }

    public void DeleteKey(string key, string prefsKey)
    {
        // Removes the key and saves that table immediately, unlike the Set methods.
        if ("ArkEncodingData" == prefsKey)
        {
            m_ht.Remove(key);

            SaveFile("ArkEncodingData");
        }
        else
        {
            m_htArray.Remove(key);
           SaveFile("ArkEncodingIntArrayData");
        }
    }

    private void JsonIntArrayDataInit(string prefsKey)
    {
        if (PlayerPrefs.HasKey(prefsKey))
        {
            string s = PlayerPrefs.GetString(prefsKey);
            string dataString = decryptString(s);
            m_htArray = (Hashtable)JSON.JsonDecode(dataString);
        }
        else
        {
            SaveToPrefsWithEncode(prefsKey);
        }
    }

    /// <summary>
    /// Adds only new keys; an existing key is left unchanged and logged, whereas SetIntArray
    /// overwrites.
    /// </summary>
    public void AddToIntArrayHashTable(string str, int[] data)
    {
        if (m_htArray.ContainsKey(str))
        {
            
            string message = "update user: " +m_htArray["err"];
            Debug.Log("=AddToHashTable Error:========== " + message);

            return;
        }

        // ArrayList(ICollection) copies the elements, so later changes to data do not reach the
        // table.
        ArrayList array = new ArrayList(data);
        m_htArray[str] = array;
    }

    //save to prefs with encode
    private void SaveToPrefsWithEncode(string prefskey)
    {
        // Persists through SaveFile unless GlobalVars.isClearAccount is set, in which case nothing
        // is written.
        string encoded;
        if ("ArkEncodingData" == prefskey)
        {
            encoded = JSON.JsonEncode(m_ht);
        }
        else
        {
            encoded = JSON.JsonEncode(m_htArray);
        }
        encoded = encryptByte(encoded);

        if (!GlobalVars.isClearAccount)
        {
            SaveFile(prefskey);
        }
    }

    //get from hashtable
    private string LoadFromHashTable(string key)
    {
        // A missing key gives an empty string, which GetInt and GetFloat turn into 0.
        if (m_ht.Contains(key))
        {
            return m_ht[key].ToString();
        }

        return string.Empty;
    }

    //get from prefs with decode
    private string LoadFromPrefsWithDecode(string key)
    {
        //start decode
        string Dataed = PlayerPrefs.GetString("ArkEncodingData");

        // DecryptAES returns its input unchanged on any failure. The decoded result replaces the
        // whole m_ht, dropping any changes that have not been saved.
        Dataed = StringEncryption.DecryptAES(Dataed, "abcdefgh", "abcdefgh");
        //end decode
        m_ht = (Hashtable)JSON.JsonDecode(Dataed);

        if (m_ht.Contains(key))
        {
            return m_ht[key].ToString();
        }

        return null;
    }

    //get array from hashtable
    private object LoadArrayListFromHashTableArray(string key)
    {
        // Returns null both when the table is null and when the key is absent.
        if (m_htArray == null)
        {
            return null;
        }
        if (m_htArray.Contains(key))
        {
            return m_htArray[key];
        }

        return null;
    }

    //get array from prefs with decode
    private object LoadArrayListFromPrefsWithDecode(string key, string prefsKey)
    {
        // An absent prefs key decodes from "{}". The result replaces m_htArray, and a null decode
        // is logged and returns null.
        string dataed = "{}";
        if(PlayerPrefs.HasKey(prefsKey))
        {
            dataed = PlayerPrefs.GetString(prefsKey);
        }
        //start decode
        dataed = StringEncryption.DecryptAES(dataed, "abcdefgh", "abcdefgh");
        //end decode
        m_htArray = (Hashtable)JSON.JsonDecode(dataed);

        if (m_htArray == null)
        {
            Debug.LogError(prefsKey + "   " + dataed);
            return null;
        }

        if (m_htArray.Contains(key))
        {
            return m_htArray[key];
        }

        return null;
    }


    /// <summary>
    /// Both branches store the decimal string in m_ht; nothing reaches PlayerPrefs until SaveFile.
    /// </summary>
    public void SetInt(string key, int data)
    {
        if (!HasKeyInt(key))
        {
            m_ht[key] = data.ToString();
        }
        else
        {
            m_ht[key] = data.ToString();
        }
    }

    public int GetInt(string key)
    {
        string str = LoadFromHashTable(key);
        int returnValue;
        // A failed parse leaves returnValue at 0, so missing or non-numeric values read as 0.
        int.TryParse(str, out returnValue);

        return returnValue;
    }

    /// <summary>
    /// Stored with float.ToString and read back with float.TryParse, both of which use the current
    /// culture.
    /// </summary>
    public void SetFloat(string key, float data)
    {
        if (!HasKeyInt(key))
        {
            m_ht[key] = data.ToString();
        }
        else
        {
            m_ht[key] = data.ToString();
        }
    }

    public float GetFloat(string key)
    {
        string str = LoadFromHashTable(key);
        float returnValue;
        float.TryParse(str, out returnValue);

        return returnValue;
    }

    /// <summary>
    /// Stores the raw string in memory, in the same way SetInt does.
    /// </summary>
    public void SetString(string key, string data)
    {
        if (!HasKeyInt(key))
        {
            m_ht[key] = data;
        }
        else
        {
            m_ht[key] = data;
        }
    }

    public string GetString(string key)
    {
        return LoadFromHashTable(key);
    }

    public void SetIntArray(string key, int[] data)
    {
        // The array is copied, and the copy overwrites any existing entry.
        ArrayList array = new ArrayList(data);
        if (!HasKeyArray(key))
        {
               m_htArray[key] = array;
        }
        else
        {
             m_htArray[key] = array;
        }
    }

    /// <summary>
    /// Only prefsKey "ArkEncodingIntArrayData" reads the table; any other key leaves the list
    /// empty, which yields a zero-length array.
    /// </summary>
    public int[] GetIntArray(string key, string prefsKey, int arrayLength = 0)
    {
        int[] returnValue = new int[arrayLength];
        ArrayList list = new ArrayList();

        if (prefsKey == "ArkEncodingIntArrayData")
        {
            list = (ArrayList)LoadArrayListFromHashTableArray(key);
        }

        // A missing key returns arrayLength zeros. A found entry returns all of its stored
        // elements whatever arrayLength is; for example, stored [1,2,3] with arrayLength 5 gives
        // three elements.
        if (null == list)
        {
            for (int i = 0; i < arrayLength; i++)
            {
                returnValue[i] = 0;
            }
        }
        else
        {
            // ToArray(typeof(int)) requires every element to be a boxed int.
            returnValue = (int[])list.ToArray(typeof(int));
        }
        
        return returnValue;
    }

    /// <summary>
    /// Inverts every byte and swaps each adjacent pair, then Base64-encodes; an odd last byte is
    /// only inverted. Example: 0x41 0x42 becomes 0xBD 0xBE. Running the same steps again restores
    /// the input, and decryptString depends on this.
    /// </summary>
    public static string encryptByte(string json)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
        for (int i = 0; i < bytes.Length; i += 2)
        {

            bytes[i] = (byte)~bytes[i];
            if (i + 1 < bytes.Length)
            {
                bytes[i + 1] = (byte)~bytes[i + 1];
                byte t = bytes[i];
                bytes[i] = bytes[i + 1];
                bytes[i + 1] = t;
            }
        }

        return System.Convert.ToBase64String(bytes);

    }

    /// <summary>
    /// Base64-decodes, then repeats the encryptByte steps: 0xBD 0xBE inverts to 0x42 0x41, which
    /// swaps back to 0x41 0x42. FromBase64String throws on text that is not Base64.
    /// </summary>
    public static string decryptString(string base64)
    {
        byte[] bytes = System.Convert.FromBase64String(base64);

        for (int i = 0; i < bytes.Length; i += 2)
        {
            bytes[i] = (byte)~bytes[i];
            if (i + 1 < bytes.Length)
            {
                bytes[i + 1] = (byte)~bytes[i + 1];
                byte t = bytes[i];
                bytes[i] = bytes[i + 1];
                bytes[i + 1] = t;
            }
        }

        return System.Text.Encoding.UTF8.GetString(bytes);
    }
}
[System.Serializable]
public class StringEncryption
{
    private static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

    /// <summary>
    /// Derives the AES key and then the IV from one Rfc2898DeriveBytes stream. DecryptAES takes
    /// them in the same order, so the same password and salt give a matching pair. Any exception
    /// returns the input unchanged.
    /// </summary>
    public static string EncryptAES(string encryptString, string encryptKey, string salt)
    {
        System.Security.Cryptography.AesManaged aes = null;
        MemoryStream memoryStream = null;
        System.Security.Cryptography.CryptoStream cryptoStream = null;

        try
        {
            var key = new System.Security.Cryptography.Rfc2898DeriveBytes(encryptKey, System.Text.Encoding.UTF8.GetBytes(salt));

            aes = new System.Security.Cryptography.AesManaged();
            // With the AesManaged defaults this takes 32 key bytes, then 16 IV bytes.
            aes.Key = key.GetBytes(aes.KeySize / 8);
            aes.IV = key.GetBytes(aes.BlockSize / 8);

            memoryStream = new MemoryStream();
            cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, aes.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);

            byte[] encryptData = System.Text.Encoding.UTF8.GetBytes(encryptString);
            cryptoStream.Write(encryptData, 0, encryptData.Length);
            cryptoStream.FlushFinalBlock();

            return System.Convert.ToBase64String(memoryStream.ToArray());
        }
        catch
        {
            return encryptString;
        }
        finally
        {
            if (cryptoStream != null) cryptoStream.Close();
            if (memoryStream != null) memoryStream.Close();
            if (aes != null) aes.Clear();
        }
    }

    /// <summary>
    /// Mirrors EncryptAES: it takes Base64 input, returns UTF-8 text, and returns the input
    /// unchanged on any failure, such as bad Base64 or bad padding.
    /// </summary>
    public static string DecryptAES(string decryptString, string decryptKey, string salt)
    {
        System.Security.Cryptography.AesManaged aes = null;
        MemoryStream memoryStream = null;
        System.Security.Cryptography.CryptoStream cryptoStream = null;

        try
        {
            var key = new System.Security.Cryptography.Rfc2898DeriveBytes(decryptKey, System.Text.Encoding.UTF8.GetBytes(salt));

            aes = new System.Security.Cryptography.AesManaged();
            aes.Key = key.GetBytes(aes.KeySize / 8);
            aes.IV = key.GetBytes(aes.BlockSize / 8);

            memoryStream = new MemoryStream();
            cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, aes.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write);

            byte[] decryptData = System.Convert.FromBase64String(decryptString);
            cryptoStream.Write(decryptData, 0, decryptData.Length);
            cryptoStream.FlushFinalBlock();

            return System.Text.Encoding.UTF8.GetString(memoryStream.ToArray(), 0, memoryStream.ToArray().Length);
        }
        catch
        {
            return decryptString;
        }
        finally
        {
            if (cryptoStream != null) cryptoStream.Close();
            if (memoryStream != null) memoryStream.Close();
            if (aes != null) aes.Clear();
        }
    }
}
