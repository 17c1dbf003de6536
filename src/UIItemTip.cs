/*
 * Tip popup that shows a localized message once per purchased item and highlights one of three
 * button groups. show does nothing if the item is locked at the current stage. For an item not yet
 * in m_showedItems, it shows the text, records the item and starts a coroutine that hides the tip
 * after m_showTime seconds. Whether or not the text appears, the chosen group's tweens are enabled
 * and its anchors activated. clear empties the record and resets all three groups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIItemTip : MonoBehaviour {

    public UILabel m_label;
    public float m_showTime;

    public ShowSimpleUIEffect m_simpleEffect;

    public UITweener[] m_btn1;
    public UITweener[] m_btn2;
    public UITweener[] m_btn3;

    public GameObject[] m_btn1Anchors;
    public GameObject[] m_btn2Anchors;
    public GameObject[] m_btn3Anchors;

    List<PurchasedItem> m_showedItems = new List<PurchasedItem>();
    
    void Awake()
    {
        gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
    }

	// Update is called once per frame
    void Update()
    {
    }

    public bool hasShowed(PurchasedItem item)
    {
        for (int i = 0; i < m_showedItems.Count; i ++ )
        {
            if (item == m_showedItems[i])
            {
                return true;
            }
        }
        return false;
    }

    public void clear()
    {
        m_showedItems.Clear();
        foreach (UITweener t in m_btn1)
        {            
            t.ResetToBeginning();
            t.enabled = false;
            // Each tween is rewound, disabled and its scale forced to one so every group starts at
            // rest.
            t.transform.localScale = Vector3.one;
        }
        foreach (UITweener t in m_btn2)
        {
            t.ResetToBeginning();
            t.enabled = false;
            t.transform.localScale = Vector3.one;
        }
        foreach (UITweener t in m_btn3)
        {
            t.ResetToBeginning();
            t.enabled = false;
            t.transform.localScale = Vector3.one;
        }
        foreach (GameObject o in m_btn1Anchors)
        {
            o.SetActive(false);
        }
        foreach (GameObject o in m_btn2Anchors)
        {
            o.SetActive(false);
        }
        foreach (GameObject o in m_btn3Anchors)
        {
            o.SetActive(false);
        }
    }

    public void show(string text, PurchasedItem item, int btn)
    {
        DataItem dataItem = DataManager.Instance.getItemFromPurchase(item);
        if (!DataManager.Instance.m_toturialDB.isUnlock(dataItem.m_id, GlobalVars.CurStageNum))
        {
            return;
        }

        if (!hasShowed(item))
        {
            // The object is activated before StartCoroutine, because a coroutine cannot start on
            // an inactive object.
            gameObject.SetActive(true);
            m_label.text = Localization.Get(text);
            m_simpleEffect.ShowEffect();
            m_showedItems.Add(item);
            StartCoroutine(startHide());
        }
        
        // btn 1 selects group 2 and btn 2 selects group 3; 0 and any other value fall back to
        // group 1.
        UITweener[] tweens = m_btn1;
        GameObject[] anchors = m_btn1Anchors;
        if (btn == 1)
        {
            tweens = m_btn2;
            anchors = m_btn2Anchors;
        }
        else if (btn == 2)
        {
            tweens = m_btn3;
            anchors = m_btn3Anchors;
        }
        foreach (UITweener t in tweens)
        {
            t.enabled = true;            
        }
        foreach (GameObject o in anchors)
        {
            o.SetActive(true);
        }
    }

    IEnumerator startHide()
    {
        // Example: an m_showTime of 3 hides the tip 3 seconds after show, counted in scaled time,
        // so the wait does not advance while Time.timeScale is 0.
        yield return new WaitForSeconds(m_showTime);
        hide();
    }

    public void hide()
    {
        m_simpleEffect.HideEffect(hideFinish);
    }
    void hideFinish()
    {
        gameObject.SetActive(false);
    }

    public void onClick()
    {
        hide();
    }
}
