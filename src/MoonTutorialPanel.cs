/*
 * Clicking disables the buy button and starts a fly icon; when it lands, the panel effect hides
 * and then notifies the tutorial.
 */
using UnityEngine;

public class MoonTutorialPanel : MonoBehaviour
{
    public SkillPanelTutorial m_tutorial;
    public FlyIcon m_fly;
    public ShowSimpleUIEffect m_tween;
    public UIButton buyBtn;
    void Start()
    {
        m_tween.CreateEffect();
        m_fly.m_finishCallback = onFinishFly;
    }

    void Update()
    {

    }

    public void onClick()
    {
        buyBtn.enabled = false;
        m_fly.startFly();
    }

    public void onFinishFly()
    {
        // onFinishMoon runs as the hide callback.
        m_tween.HideEffect(m_tutorial.onFinishMoon );

    }

    public void show()
    {
        m_tween.ShowEffect();
    }
}
