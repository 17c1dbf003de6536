/*
 * Each method sets one local axis and keeps the other two; because Vector3 is a struct, the copy
 * is changed and then written back.
 */
using UnityEngine;

public static class UI_Extensions
{
	public static void LocalPositionY(this Transform t, float y)
	{
		Vector3 p = t.localPosition;
		p.y = y;
		t.localPosition = p;
	}

	public static void LocalPositionZ(this Transform t, float z)
	{
		Vector3 p = t.localPosition;
		p.z = z;
		t.localPosition = p;
	}
}
