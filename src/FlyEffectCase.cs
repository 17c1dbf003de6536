/// <summary>
/// Whether a flying effect is drawn as a sprite or a particle.
/// </summary>
public enum FlyEffectCase
{
	Sprite,
	Particle
}
