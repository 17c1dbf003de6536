/*
 * Searches depth first in child order, going through each child's whole subtree before its next
 * sibling. The parent itself is not checked, and the first match wins. Both methods give null when
 * no child has the name.
 */
using UnityEngine;

public class UIToolkits
{
	public static Transform FindChild(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindChild(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static T FindComponent<T>(Transform parent, string name) where T : Component
	{
		Transform child = FindChild(parent, name);
		if (child == null)
		{
			return null;
		}
		return child.GetComponent<T>();
	}
}
