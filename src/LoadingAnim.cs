/*
 * Rotates the object about z in fixed steps, adding m_ang degrees every m_time seconds. It counts
 * unscaled time, so it keeps turning when timeScale is zero.
 */
using UnityEngine;

public class LoadingAnim : MonoBehaviour
{
    public float m_time;
    public float m_ang;
    private float m_count;

    private void Start()
    {
    }

    private void Update()
    {
        m_count = m_count + UnityEngine.Time.unscaledDeltaTime;
        if (m_count >= m_time)
        {
            // Subtracting keeps leftover time. With m_time 0.1, a 0.25 s frame leaves 0.15, so the
            // next frame steps again; there is at most one step per frame.
            m_count -= m_time;
            Vector3 rot = base.transform.localRotation.eulerAngles;
            rot.z += m_ang;
            if (rot.z >= 360f)
            {
                rot.z -= 360f;
            }
            else if (rot.z <= -360f)
            {
                rot.z += 360f;
            }
            this.transform.localRotation = Quaternion.Euler(rot);
        }
    }
}
