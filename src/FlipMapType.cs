/// <summary>
/// Kinds named flip, move, rotate, alpha and scale, numbered 0 to 4.
/// </summary>
public enum FlipMapType
{
	flip,
	move,
	rotate,
	alpha,
	scale
}
