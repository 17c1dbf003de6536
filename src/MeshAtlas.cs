using UnityEngine;

/// <summary>
/// A 3D quad drawn with one sprite of an atlas: its sprite, size and tint.
/// </summary>
public class MeshAtlas : MonoBehaviour
{
	public enum ColorTintStateEnum
	{
		Tint_None,
		Tint_byCode
	}

	public string spriteName;
	public Vector3 scale = Vector3.one;
	public Color color = Color.white;
	public ColorTintStateEnum colorTintState = ColorTintStateEnum.Tint_None;
}
