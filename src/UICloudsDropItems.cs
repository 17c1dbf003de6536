using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily gold cloud: once a day the map's cloud coin shows; tapping it collects its gold and
/// counts toward the cloud achievement. vecArray holds the cloud spots placed on the map.
/// </summary>
public class UICloudsDropItems : MonoBehaviour
{
	public static List<Vector3> vecArray = new List<Vector3>();

	public int m_gold = 10;

	private static string Today
	{
		get { return DateTime.Now.ToString("yyyy-MM-dd"); }
	}

	/// <summary>
	/// Shows the cloud coin unless today's cloud was already collected.
	/// </summary>
	public static void checkEveryDayGoldCloud()
	{
		UIMapHeart heart = UIWindowManager.Singleton.GetUIWindow<UIMapHeart>();
		if (heart != null)
		{
			heart.cloudCoin.SetActive(SaveDataInJson.Instance.GetString("EveryDayGoldCloud") != Today);
		}
	}

	void OnClick()
	{
		SaveDataInJson.Instance.SetString("EveryDayGoldCloud", Today);
		GlobalVars.CloudCollectNum++;
		SaveDataInJson.Instance.SetInt("CollectGoldCloudNum", GlobalVars.CloudCollectNum);
		DataManager.Instance.addGold(m_gold);
		gameObject.SetActive(false);
	}
}
