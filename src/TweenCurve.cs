/*
 * Moves linearly on x while y follows m_track scaled by m_curveYMax. A curve value equal to
 * m_curveYMax reaches m_to.y, and Mathf.Lerp clamps values outside 0..1.
 */
using UnityEngine;


public class TweenCurve : UITweener {
	public Vector3 m_from;
	public Vector3 m_to;
	// 曲线y方向最大值
	public float m_curveYMax;
	public AnimationCurve m_track;
	protected override void OnUpdate (float factor, bool isFinished)
	{
		float x = Mathf.Lerp(m_from.x, m_to.x, factor);
		float yTemp = m_track.Evaluate(factor);
		yTemp /= m_curveYMax;
		float y = Mathf.Lerp(m_from.y, m_to.y, yTemp);
		transform.localPosition = new Vector3(x, y, m_from.z);
	}
	
}
