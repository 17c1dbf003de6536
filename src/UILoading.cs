/*
 * Loading screen that shows either a plain background or a tip image loaded from Resources, fading
 * its widgets in or out. In the loading scene, Awake shows it again with the tip held in the
 * static m_currentTexture and does not pick a new one. Elsewhere the component becomes the static
 * instance and starts hidden. Update copies the static m_loadingString and m_loadingIconString
 * into the label and icon every frame, so other code sets the text by assigning those fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILoading : MonoBehaviour {

    public TweenAlpha[] m_tween;
    public List<string> m_textures = new List<string>();
    public Transform m_fatherAnchor;
    public GameObject m_bg;
    public GameObject m_tutorial;

    public bool m_isLoadingScene;

    public UILabel m_loadingText;
    public UISprite m_loadingIcon;

    private static UILoading m_instance;
    public static UILoading Instance
    {
        get
        {
            return m_instance;
        }
    }

    public static string m_currentTexture;

    private bool m_isShow;

	void Awake () {
        if (m_isLoadingScene)
        {
            // hasIcon is true only when an earlier show with an icon left a tip name; a show
            // without an icon clears it.
            show(!string.IsNullOrEmpty(m_currentTexture),false);
        }
        else
        {
            m_instance = this;
            gameObject.SetActive(false);
        }
	}

    void OnDestroy()
    {
        if (!m_isLoadingScene)
        {
            m_instance = null;
        }
    }
	
	// Update is called once per frame
	void Update () {
        m_loadingText.text = m_loadingString;
        m_loadingIcon.spriteName = m_loadingIconString;
        m_loadingIcon.MakePixelPerfect();
	}
    public static string m_loadingString;
    public static string m_loadingIconString;
    public static void setIcon(string prefabName, Transform father)
    {
        // Loads the named prefab from Resources, instantiates it under the parent and resets its
        // local position and scale.
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        prefab = Instantiate(prefab) as GameObject;
        prefab.transform.parent = father;
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localScale = Vector3.one;
    }


    public void hide()
    {        
        m_isShow = false;
        for (int i = 0; i < m_tween.Length; i++ )
        {
            // hide only fades the widgets out; the object stays active.
            m_tween[i].from = 1.0f;
            m_tween[i].to = 0.0f;
            m_tween[i].ResetToBeginning();
            m_tween[i].Play(true);
        }
    }

    public void show(bool hasIcon = true,bool random = true)
    {
        m_isShow = true;
        gameObject.SetActive(true);
        m_bg.SetActive(!hasIcon);
        m_tutorial.SetActive(hasIcon);
        
        if (hasIcon)
        {
           
            if (random)
            {
                if (PlayerPrefs.HasKey("hasShowArc"))
                {
                    // The first show with random on the device uses "Achievement" and sets the
                    // PlayerPrefs flag. Later ones pick an index from 0 to Count - 1, for example
                    // 0 to 3 with four textures.
                    m_currentTexture = m_textures[Random.Range(0, m_textures.Count)];
                }
                else
                {
                    m_currentTexture = "Achievement";
                    PlayerPrefs.SetInt("hasShowArc", 1);
                }
            }
            // When random is false the tip from the previous screen is shown again. The image of an
            // earlier show is removed first.
            for (int i = 0; i < m_fatherAnchor.childCount; i++)
            {
                Destroy(m_fatherAnchor.GetChild(i).gameObject);
            }
            setIcon(m_currentTexture, m_fatherAnchor);
        }
        else
        {
            m_currentTexture = string.Empty;
        }
        for (int i = 0; i < m_tween.Length; i++)
        {
            // Outside the loading scene the widgets fade from 0 to 1; in the loading scene they
            // start at 1, so the carried-over screen appears at once.
            m_tween[i].from = m_isLoadingScene ? 1 : 0;
            m_tween[i].to = 1.0f;
            m_tween[i].ResetToBeginning();
            m_tween[i].Play(true);                       
        }
    }
}
