using UnityEngine;

/// <summary>
/// A background layer's tilt settings (sway width, up and down reach, inverted direction), tuned
/// from the BGCheat panel.
/// </summary>
public class MoveWithGravity : MonoBehaviour
{
	public float Width;
	public float Up;
	public float Down;
	public bool bInvert;
}
