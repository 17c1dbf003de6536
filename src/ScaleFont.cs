/*
 * Only for English, sets the label's font size when m_fontSize is positive; otherwise resizes the
 * sprite to m_size.
 */
using UnityEngine;

public class ScaleFont : MonoBehaviour
{
    public int m_fontSize = -1;
    public Vector2 m_size;
    private UISprite m_sprite;

    void Awake()
    {
        if (CapsAppLaugher.Instance.CurLanguage == Language.English)
        {
            if (m_fontSize > 0)
            {
                UILabel c = GetComponent<UILabel>();
                if (c != null)
                    c.fontSize = m_fontSize;
            }
            else
            {
                m_sprite = GetComponent<UISprite>();
                if (m_sprite != null)
                {
                    // The int casts truncate, so 120.7 becomes 120.
                    m_sprite.SetDimensions((int)m_size.x, (int)m_size.y);
                }
            }
        }
    }
}
