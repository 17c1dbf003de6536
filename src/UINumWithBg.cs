/*
 * Writes the number into the first UILabel found on this object or its children.
 */
using UnityEngine;

public class UINumWithBg : MonoBehaviour
{
	public void setNum(int num)
	{
		GetComponentInChildren<UILabel>().text = num.ToString();
	}
}
