/*
 * Popup that shows and hides its anchor with a tween; both buttons close it, and onPolicy first
 * opens the privacy policy page through Application.OpenURL.
 */
using UnityEngine;

public class UIFacebookBind : MonoBehaviour {
    public ShowSimpleUIEffect m_tween;
    public GameObject m_anchor;

    private static UIFacebookBind m_instance;
    public static UIFacebookBind Instance
    {
        get
        {
            return m_instance;
        }
    }
    void Awake()
    {
        m_instance = this;
        m_anchor.SetActive(false);
        m_tween.CreateEffect();
    }
    void OnDestroy()
    {
        m_instance = null;
    }

	public void show () {
        m_anchor.SetActive(true);
        m_tween.ShowEffect();
	}
	void Start () {
	
	}

    public void onPolicy()
    {
        Application.OpenURL("http://www.studio.example/privacypolicy.html");
        hide();
    }

	public void onClick () {
        hide();
	}
	
	void Update () {
	
	}

    /// <summary>
    /// The anchor is deactivated only when the hide tween finishes, in onHide.
    /// </summary>
    void hide()
    {
        m_tween.HideEffect(onHide);
    }
    void onHide()
    {
        m_anchor.SetActive(false);
    }
}
