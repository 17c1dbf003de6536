/*
 * Loading overlay: the static hide() only sets a flag, and the next Update plays m_tween and hides
 * m_loading. onTweenBackOver destroys m_all.
 */
using UnityEngine;

public class LoadingState : MonoBehaviour
{
    private static bool m_isHide;
    public GameObject m_all;
    public UITweener m_tween;
    public UILoading m_loading;

    private void Awake()
    {
        // A hide request made before this instance woke is discarded.
        m_isHide = false;
    }

    public static void hide()
    {
        m_isHide = true;
    }

    private void Update()
    {
        if (m_isHide)
        {
            m_isHide = false;
            m_tween.ResetToBeginning();
            m_tween.Play(true);
            m_loading.hide();
        }
    }

    public void onTweenBackOver()
    {
        GameObject.Destroy(m_all);
    }
}
