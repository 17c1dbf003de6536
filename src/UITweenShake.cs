/*
 * Tween that moves the object along x and y separately. Each axis reads its own curve at the tween
 * factor times its scale, then lerps between its from and to values.
 */
using UnityEngine;

public class UITweenShake : UITweener
{

    public float m_xFrom;
    public float m_xTo;
    public float m_yFrom;
    public float m_yTo;
    public AnimationCurve m_xCurve;
    public AnimationCurve m_yCurve;
    public float m_factorScaleX;
    public float m_factorScaleY;
    private Transform m_trans;

    void Awake()
    {
        this.m_trans = this.transform;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float t = m_xCurve.Evaluate(factor * m_factorScaleX);
        float x = Mathf.Lerp(m_xFrom, m_xTo, t);

        t = m_yCurve.Evaluate(factor * m_factorScaleY);
        float y = Mathf.Lerp(m_yFrom, m_yTo, t);

        // Mathf.Lerp clamps t, so curve values outside 0 to 1 stop at the endpoints; z is always
        // set to 0.
        m_trans.localPosition = new Vector3(x, y, 0f);
    }
}
