/*
 * Turns left-mouse input into touch events on GameLogic.Singleton, but only for presses whose ray
 * hits no collider through any camera in m_rayTestCamera. A valid press sets m_isPress, and that
 * flag gates the move and release events, so a press that hit something produces no events at all.
 */
using System;
using UnityEngine;

public class GameRay : MonoBehaviour
{
    public Camera[] m_rayTestCamera;
    private Vector3 m_oldPosition;
    private bool m_isPress;

    private void Start()
    {
    }

    private void Update()
    {
        if (GameLogic.Singleton != null)
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.Mouse0))
            {
                // A hit through any camera returns early, leaving m_isPress false.
                for (int i = 0; i < m_rayTestCamera.Length; i++)
                {
                    Ray ray = m_rayTestCamera[i].ScreenPointToRay(UnityEngine.Input.mousePosition);
                    RaycastHit hit;
                    Physics.Raycast(ray, out hit);
                    if (hit.collider != null)
                    {
                        return;
                    }
                }
                m_isPress = true;
                GameLogic.Singleton.OnTouchBegin();
                m_oldPosition = UnityEngine.Input.mousePosition;
            }
            else if (UnityEngine.Input.GetKey(KeyCode.Mouse0) && m_isPress)
            {
                Vector3 delta = UnityEngine.Input.mousePosition - m_oldPosition;
                // Moves of 2 pixels or less on both axes are not reported. m_oldPosition still
                // updates every frame, so a slow drag under 2 px per frame never triggers
                // OnTouchMove.
                if (Mathf.Abs(delta.x) > 2f || Mathf.Abs(delta.y) > 2f)
                {
                    GameLogic.Singleton.OnTouchMove();
                }
                m_oldPosition = UnityEngine.Input.mousePosition;
            }
            else if (UnityEngine.Input.GetKeyUp(KeyCode.Mouse0) && m_isPress)
            {
                // Every release reports both OnTouchEnd and OnTap, whether or not the pointer
                // moved.
                GameLogic.Singleton.OnTouchEnd();
                GameLogic.Singleton.OnTap();
                m_isPress = false;
            }
        }
    }
}
