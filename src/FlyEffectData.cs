/// <summary>
/// One flying sprite with its position tween and the time its life ends.
/// </summary>
public struct FlyEffectData
{
	public UISprite sprite;

	public TweenPosition posTweener;

	public float lifeEndTime;
}
