/*
 * Flies copies of a moon-scrap sprite from the game view to the score display in the UI.
 * copyMoonSrcap clones the given object, adds a particle to it, and starts position, scale and
 * alpha tweens whose settings come from GameLogic. The position tween's finish callback counts
 * copies down, and when none remain in flight, clear destroys every copy. Awake publishes the
 * component as the static Instance and OnDestroy clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoonScrapCopy : MonoBehaviour
{
    private static MoonScrapCopy m_instance;


    public Vector3 m_MoonScrapOffset;
    private List<GameObject> m_list = new List<GameObject>();
    /// <summary>
    /// Copies still animating; it rises in copyMoonSrcap and falls in onPlayOver, so with two in
    /// flight the first finish leaves both alive.
    /// </summary>
    private int m_copyCount = 0;
    public GameObject m_particle;
    public Camera m_camrea;
    public Camera m_uiCamera;

    public static MoonScrapCopy Instance
    {
        get {
            return m_instance;
        }
    }

    public void copyMoonSrcap(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        // The clone needs a UISprite child and TweenPosition, TweenScale and TweenAlpha on its
        // root.
        GameObject go = Instantiate(trans.gameObject) as GameObject;
        UISprite sp = go.GetComponentInChildren<UISprite>();
        sp.spriteName = "MoonStone02";
        GameObject uiGo = sp.gameObject;
        GameObject particle = Instantiate(m_particle, new Vector3(0, 0, 0),Quaternion.identity) as GameObject;
        particle.transform.parent = uiGo.transform;
        particle.transform.localPosition = new Vector3(0, 0, 0);
        particle.transform.localScale = new Vector3(1, 1, 1);
        
        go.transform.parent = this.transform;
        TweenPosition tp = go.GetComponent<TweenPosition>();
        GameLogic.Singleton.m_moonPositionTweenData.SetToTweenPosition(tp);
        tp.from = trans.localPosition;
        Vector3[] fromArray = new Vector3[] { tp.from };
        // Maps the source point from the game camera's view to the same viewport spot in the UI
        // camera's world, then into this object's local space, flattened to z 0.
        for (int i = 0; i < fromArray.Length;i++ )
        {
            //convert to view poit
            fromArray[i] = trans.gameObject.transform.parent.TransformPoint(fromArray[i]);
            fromArray[i] = m_camrea.WorldToViewportPoint(fromArray[i]);
            fromArray[i] = m_uiCamera.ViewportToWorldPoint(fromArray[i]);
            fromArray[i] = this.transform.InverseTransformPoint(fromArray[i]);
            fromArray[i].z = 0;
        }
        tp.from = fromArray[0];
        tp.to = UIGameBottom.m_scoreDrawer.transform.position;
        // The target is the score drawer's position in local space, shifted by m_MoonScrapOffset.
        tp.to = go.transform.parent.InverseTransformPoint(tp.to) - m_MoonScrapOffset;
        m_copyCount++;
        m_list.Add(go);

        TweenScale scale = go.GetComponent<TweenScale>();
        GameLogic.Singleton.m_moonScaleTweenData.SetToTweenScale(scale);
        scale.ResetToBeginning();
        scale.Play(true);


        TweenAlpha alpha = go.GetComponent<TweenAlpha>();
        GameLogic.Singleton.m_moonAlphaTweenData.SetToAlpha(alpha);
        alpha.ResetToBeginning();
        alpha.Play(true);

        tp.ResetToBeginning();
        tp.Play(true);
        tp.AddOnFinished(onPlayOver);
    }

    public void onPlayOver()
    {
        m_copyCount--;
        if (m_copyCount <= 0)
        {
            this.clear();
        }
    }

    public void clear()
    {

        for (int i=0; i <m_list.Count;i++)
        {
            GameObject.Destroy(m_list[i]);
        }
        
        m_list.Clear();
    }

    void Awake()
    {
        m_instance = this;
    }

    void OnDestroy()
    {
        m_instance = null;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
