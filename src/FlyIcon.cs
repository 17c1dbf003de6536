/*
 * Plays a one-shot "fly" animation. startFly shows the object, aims each TweenPosition or
 * TweenCurve in m_tweens at m_target, and restarts every tween; m_fromTarget decides whether the
 * target is the start point or the end point. startFly then raises m_shouldStartStop, and the next
 * Update starts the stop coroutine. That coroutine waits m_flyTime seconds, can hide the object,
 * and fires m_finishCallback once. When the target is drawn by another camera, changeCamera maps
 * its position through viewport space into this object's camera first.
 */
using System;
using UnityEngine;

public class FlyIcon : MonoBehaviour
{
    public Transform m_target;
    public UITweener[] m_tweens;
    public float m_flyTime;
    public bool m_fromTarget;
    public bool m_deactiveWhenFinish = true;
    public bool m_differentCamera;
    public string m_selfCamera;
    public string m_targetCamera;
    private Transform m_tran;
    /// <summary>
    /// Set by startFly and cleared by Update, so the stop coroutine is always started from Update
    /// on the frame after the fly begins.
    /// </summary>
    private bool m_shouldStartStop;
    public Action m_finishCallback;

    private void Awake()
    {
        m_tran = base.transform;
        base.gameObject.SetActive(false);
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (m_shouldStartStop)
        {
            StartCoroutine(stop());
            m_shouldStartStop = false;
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a paused timeScale holds the icon in flight.
    /// </summary>
    private System.Collections.IEnumerator stop()
    {
        yield return new WaitForSeconds(m_flyTime);
        if (m_deactiveWhenFinish)
        {
            base.gameObject.SetActive(false);
        }
        if (m_finishCallback != null)
        {
            m_finishCallback();
        }
        // The callback is cleared after one use, so a callback must be assigned again before each
        // startFly.
        m_finishCallback = null;
    }

    /// <summary>
    /// Cameras are matched by name among the enabled ones; if one camera matches both names, it is
    /// taken only as selfCamera. A target at the centre of the target camera's view, viewport (0.5,
    /// 0.5, d), maps to the centre of the self camera's view at distance d.
    /// </summary>
    public Vector3 changeCamera()
    {
        Camera selfCamera = null;
        Camera targetCamera = null;
        for (int index = 0; index < Camera.allCameras.Length; ++index)
        {
            Camera c = Camera.allCameras[index];
            if (c.name == m_selfCamera)
            {
                selfCamera = c;
            }
            else if (c.name == m_targetCamera)
            {
                targetCamera = c;
            }
        }
        Vector3 pos = m_target.transform.position;
        pos = targetCamera.WorldToViewportPoint(pos);
        pos = selfCamera.ViewportToWorldPoint(pos);
        return pos;
    }

    public void startFly()
    {
        // A stop still waiting from an earlier fly would cut this one short.
        StopAllCoroutines();
        base.gameObject.SetActive(true);
        // If the object had never been active, the first SetActive(true) runs Awake, which
        // deactivates it again; this second call turns it back on.
        this.gameObject.SetActive(true);
        if (m_target != null)
        {
            Vector3 targetPos = m_target.position;
            if (m_differentCamera)
            {
                targetPos = changeCamera();
            }
            if (m_tran.parent != null)
            {
                // The tween from/to values are written in the parent's local space, so the world
                // point is converted here.
                targetPos = m_tran.parent.InverseTransformPoint(targetPos);
            }
            if (m_differentCamera)
            {
                // The mapped point carries the depth from the target camera, so z is flattened to
                // keep the icon on its own plane.
                targetPos.z = 0f;
            }
            for (int index = 0; index < m_tweens.Length; ++index)
            {
                if (m_tweens[index] is TweenPosition)
                {
                    TweenPosition tweenPosition = (TweenPosition)m_tweens[index];
                    if (m_fromTarget)
                    {
                        tweenPosition.from = targetPos;
                    }
                    else
                    {
                        tweenPosition.to = targetPos;
                    }
                }
                else if (m_tweens[index] is TweenCurve)
                {
                    TweenCurve tweenCurve = (TweenCurve)m_tweens[index];
                    if (m_fromTarget)
                    {
                        tweenCurve.m_from = targetPos;
                    }
                    else
                    {
                        tweenCurve.m_to = targetPos;
                    }
                }
                // Resetting before Play makes each fly start from the beginning, even when the
                // tween has already finished once.
                m_tweens[index].ResetToBeginning();
                m_tweens[index].Play(true);
            }
        }
        else
        {
            // Without a target, the tweens replay with the endpoints set on them.
            for (int index = 0; index < m_tweens.Length; ++index)
            {
                m_tweens[index].ResetToBeginning();
                m_tweens[index].Play(true);
            }
        }
        m_shouldStartStop = true;
    }
}
