/*
 * Fades the renderer's "_TintColor" alpha from m_from to m_to, leaving the RGB channels unchanged.
 */
using UnityEngine;

public class TweenMesh : UITweener {
	public float m_from;
	public float m_to;
	public MeshRenderer m_render;
	protected override void OnUpdate(float factor, bool isFinished)
	{
		float value = Mathf.Lerp(m_from, m_to, factor);
		Color color = m_render.material.GetColor("_TintColor");
		color.a = value;
		m_render.material.SetColor("_TintColor", color);
	}
}
