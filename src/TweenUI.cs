using UnityEngine;

public class TweenUI : UITweener {
	public Vector3 m_posFrom;
	public Vector3 m_posTo;
	public Vector3 m_scaleFrom;
	public Vector3 m_scaleTo;
	public float m_alphaFrom;
	public float m_alphaTo;
	public AnimationCurve m_posCurve;
	public AnimationCurve m_scaleCurve;
	public AnimationCurve m_alphaCurve;
	private Transform m_tran;
	private UISprite m_sprite;
	
	void Awake()
	{
		m_tran = transform;
		m_sprite = GetComponent<UISprite>();
	}
	
	protected override void OnUpdate (float factor, bool isFinished)
	{
		// A curve left unset here (null, or empty with no keys) is the same as having no channel.
		// The alpha channel needs a UISprite on the object.
		if(m_posCurve != null && m_posCurve.length > 0)
		{
			Vector3 v = Vector3.Lerp(
				m_posFrom,
				m_posTo,
				m_posCurve.Evaluate(factor));
			m_tran.localPosition = v;
		}
		
		if(m_scaleCurve!=null && m_scaleCurve.length > 0)
		{
			Vector3 v = Vector3.Lerp(
				m_scaleFrom,
				m_scaleTo,
				m_scaleCurve.Evaluate(factor));
			m_tran.localScale = v;
		}
		
		if(m_alphaCurve!=null && m_alphaCurve.length > 0)
		{
			float a = Mathf.Lerp(m_alphaFrom,
			                     m_alphaTo,
			                     m_alphaCurve.Evaluate(factor));
			m_sprite.alpha = a;
		}
	}
}
