using UnityEngine;

/// <summary>
/// A stage number on the 3D map, one digit sprite ("Digi_&lt;d&gt;") per MeshAtlas child; unused
/// digit places are hidden.
/// </summary>
public class StageNumber3D : MonoBehaviour
{
	public void SetStageNumber(int number)
	{
		string digits = number.ToString();
		MeshAtlas[] places = GetComponentsInChildren<MeshAtlas>(true);
		for (int i = 0; i < places.Length; i++)
		{
			places[i].gameObject.SetActive(i < digits.Length);
			if (i < digits.Length)
			{
				places[i].spriteName = "Digi_" + digits[i];
			}
		}
	}
}
