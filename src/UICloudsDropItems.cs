using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily gold cloud: once a day the map's cloud coin shows. vecArray holds the cloud spots
/// placed on the map.
/// </summary>
public class UICloudsDropItems : MonoBehaviour
{
	public static List<Vector3> vecArray = new List<Vector3>();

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
}
