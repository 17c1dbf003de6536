/*
 * Popup asking the player to invite friends. onOk calls inviteFriends on SocialManager's current
 * platform and then closes. IsShow reports whether the tween object is active, which stays true
 * until the hide tween ends.
 */
using UnityEngine;

public class UIInvitePopup : MonoBehaviour {
    public bool IsShow
    {
        get
        {
            return m_tween.gameObject.activeSelf;
        }
    }

    private static UIInvitePopup m_instance;
    public static UIInvitePopup Instance
    {
        get
        {
            return m_instance;
        }
    }

    public ShowSimpleUIEffect m_tween;

    void Awake()
    {
        m_instance = this;

        m_tween.CreateEffect();
        m_tween.gameObject.SetActive(false);
    }
    void OnDestroy()
    {
        m_instance = null;
    }
	void Start () {
	
	}
	
	void Update () {
	
	}

    public void show()
    {
        m_tween.gameObject.SetActive(true);
        m_tween.ShowEffect();
    }

    public void onOk()
    {
        SocialManager.Instance.CurrentPlatform.inviteFriends();
        onClose();
    }

    public void onClose()
    {
        // The object is deactivated in onHide when this tween ends.
        m_tween.HideEffect(onHide);
    }
    void onHide()
    {
        m_tween.gameObject.SetActive(false);
    }


}
