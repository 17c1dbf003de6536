/*
 * Shows one social user as a selectable row for a heart or key request. setup stores the user and
 * request type, requests the icon through onGetIcon and clears the selection. Every state change
 * then goes through updateBg, which asks LoginManager whether that user can still be asked. Clicks
 * toggle the selection only for users who can be asked.
 */
using UnityEngine;

public class UIFriendCell : MonoBehaviour
{
    public UISprite m_bg;
    public UITexture m_icon;
    public UILabel m_name;
    public UIButton m_button;
    public UIForwardEvents m_drag;
    public GameObject m_checkObj;
    public bool m_checked = false;

    private SocialUser m_user;
    private AskFrinedType m_type;

    public SocialUser User { get { return m_user; } }

    void Awake()
    {
        EventDelegate.Set(m_button.onClick, new EventDelegate.Callback(onClick));
    }


    // Use this for initialization
    void Start()
    {
	

    }


    public void updateBg()
    {
        bool canAsk = false;
        // Any type other than heart or key leaves canAsk false, so the cell shows as unavailable.
        if (m_type == AskFrinedType.heart)
        {
            canAsk = LoginManager.Instance.canAskForHeart(m_user);
        }
        else if (m_type == AskFrinedType.key)
        {
            canAsk = LoginManager.Instance.canAskForKey(m_user);
        }

        // A user who can't be asked gets the dimmed sprite and no check mark even when m_checked
        // is true, for example after setSelect(true).
        if (!canAsk)
        {
            m_bg.spriteName = "MailBoard_b";
            m_checkObj.SetActive(false);
        }
        else
        {
            if (m_checked)
                m_bg.spriteName = "MailBoard_a";
            else
                m_bg.spriteName = "MailBoard";

            m_checkObj.SetActive(m_checked);
        }
    }


    public void setup(SocialUser user, AskFrinedType type)
    {
        m_user = user;
        m_type = type;

        m_user.attachIcon(onGetIcon);
        m_name.text = m_user.Name;
        
        // A reused cell starts unselected for each new user.
        m_checked = false;
        updateBg();
    }

    void onGetIcon(Texture2D tex)
    {
     
        m_icon.mainTexture = tex;
    }

    public void clear()
    {
        m_icon.mainTexture = null;
    }



    void onClick()
    {

        if (m_type == AskFrinedType.heart && !LoginManager.Instance.canAskForHeart(m_user))
            return;

        if (m_type == AskFrinedType.key && !LoginManager.Instance.canAskForKey(m_user))
            return;



        m_checked = !m_checked;
        updateBg();

    }

    public void setSelect(bool select)
    {
        m_checked = select;
        updateBg();
    }


    // Update is called once per frame
    void Update()
    {
	
    }
}
