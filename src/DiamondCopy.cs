/*
 * Clones a diamond under this object and flies the clone from its spot in the 3D scene to a target
 * in UI space. The flight uses the clone's TweenPosition and TweenScale, which the source object
 * must carry. m_copyCount counts clones still in flight; each finished position tween calls
 * onPlayOver, and when the count reaches 0 every clone in m_list is destroyed. Instance is set in
 * Awake and cleared in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 用于复制钻石进行飞行
/// </summary>
public class DiamondCopy : MonoBehaviour
{
    /// <summary>
    /// 实例
    /// </summary>
    private static DiamondCopy m_instance;

    private int m_copyCount;
    /// <summary>
    /// 场景摄像机
    /// </summary>
    public Camera m_camrea;
    /// <summary>
    /// ui摄像机
    /// </summary>
    public Camera m_uiCamera;

    private List<GameObject> m_list = new List<GameObject>();

    public static DiamondCopy Instance
    {
        get { return DiamondCopy.m_instance; }
    }

    /// <summary>
    /// 复制钻石
    /// </summary>
    /// <param name="go"></param>
    public void copyDiamond(GameObject go)
    {
        GameObject newObj = Instantiate(go) as GameObject;
        newObj.transform.parent = transform;
        TweenPosition tp = newObj.GetComponent<TweenPosition>();
        Vector3[] pos = new Vector3[] { tp.from };
        for (int i = 0; i < pos.Length; i++)
        {
            // Maps the start point from the source's parent space to world space, then to the
            // scene camera's viewport, then to the UI camera's world space, and finally into this
            // object's space with z flattened to 0.
            pos[i] = go.transform.parent.TransformPoint(pos[i]);
            pos[i] = m_camrea.WorldToViewportPoint(pos[i]);
            pos[i] = m_uiCamera.ViewportToWorldPoint(pos[i]);
            pos[i] = transform.InverseTransformPoint(pos[i]);
            pos[i].z = 0;
        }
        tp.from = pos[0];
        // The end point is taken as a world position and converted into this object's space.
        tp.to = newObj.transform.parent.InverseTransformPoint(tp.to);

        tp.ResetToBeginning();
        tp.Play();
        m_copyCount++;
        tp.AddOnFinished(onPlayOver);
        m_list.Add(newObj);
        TweenScale ts = newObj.GetComponent<TweenScale>();
        ts.ResetToBeginning();
        ts.Play(true);
    }

    public void onPlayOver()
    {
        m_copyCount--;
        if (m_copyCount <= 0)
        {
            clear();
        }
    }

    public void clear()
    {
        for (int i = 0; i < m_list.Count; i++)
        {
            Destroy(m_list[i]);
        }
        m_list.Clear();
    }

    void Awake()
    {
        DiamondCopy.m_instance = this;
    }

    void OnDestroy()
    {
        DiamondCopy.m_instance = null;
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
