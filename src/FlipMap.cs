/*
 * Animates this object by its distance from a shared camera anchor found by name. Awake records
 * the starting anchor z, this object's offset from it, and its initial position and scale.
 * LateUpdate, which runs after every Update, reacts only when the anchor's z has changed. It turns
 * the current offset into a factor through ranges in DataManager.Instance.m_const and applies it
 * by m_type: folding a CustomMesh, tinting and tilting, fading, sliding or scaling.
 */
using UnityEngine;

public class FlipMap : MonoBehaviour
{
    public FlipMapType m_type;
    /// <summary>
    /// 摄像机目标
    /// </summary>
    private static Transform m_cameraTarget;

    /// <summary>
    /// 摄像机距离该图偏差
    /// </summary>
    private float m_initOffset = 0;
    /// <summary>
    /// 初始摄像机目标偏移
    /// </summary>
    private float m_initTargetZ;
    /// <summary>
    /// 上一次目标位置偏移
    /// </summary>
    private float m_lastTargetZ;
    /// <summary>
    /// 初始缩放
    /// </summary>
    private Vector3 m_initScale;

    private CustomMesh m_customMesh;
    public Vector3 m_moveOffset = new Vector3(-100, 0, 0);
    /// <summary>
    /// 摄像机距离该图的距离
    /// </summary>
    private float CurrentOffset
    {
        // Equals the offset measured in Awake plus how far the anchor has moved since. With the
        // anchor at z 0 and this object at 400 the offset is -400, and moving the anchor to 200
        // gives -200.
        get { return m_cameraTarget.localPosition.z - m_initTargetZ + m_initOffset; }
    }

    public static float FLIP_NEAR = -300f;
    public static float ROT_NEAR = -100f;
    public static float ROT_FAR = -50f;
    public Vector2 m_moveSpaceOffset = Vector2.zero;

    private MeshAtlas[] m_meshAtlas;

    private Transform m_tran;

    private Vector3 m_initPos;
    void Awake()
    {
        if(m_cameraTarget == null)
        {
            m_cameraTarget = GameObject.Find("camera3DAnchor").transform;
        }
        m_tran = transform;
        Vector3 pos = m_tran.position;
        pos = m_cameraTarget.parent.InverseTransformPoint(pos);
        m_initTargetZ = m_cameraTarget.localPosition.z;
        m_initOffset = m_initTargetZ - pos.z;
        m_lastTargetZ = m_cameraTarget.localPosition.z;
        m_initPos = m_tran.localPosition;
        if (m_type == FlipMapType.flip)
        {
            m_customMesh = GetComponent<CustomMesh>();
        }
        else if(m_type == FlipMapType.rotate || m_type == FlipMapType.alpha)
        {
            m_meshAtlas = GetComponentsInChildren<MeshAtlas>();
        }
        else if(m_type == FlipMapType.scale)
        {
            m_initScale = m_tran.localScale;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    void LateUpdate()
    {
        // MeshAtlas children found empty in Awake are searched again each frame until some exist.
        // This array is null for the flip, move and scale types.
        if (m_meshAtlas != null && m_meshAtlas.Length == 0)
        {
            m_meshAtlas = GetComponentsInChildren<MeshAtlas>();
        }
        if (m_lastTargetZ != m_cameraTarget.localPosition.z)
        {
            // The stored z is updated before the range checks, so a change outside the range is
            // consumed and the object keeps its last state.
            m_lastTargetZ = m_cameraTarget.localPosition.z;
            float currOffset = CurrentOffset;
            if (m_type == FlipMapType.flip)
            {
                // Nothing changes when the offset is outside (-330, 550] for flip, or outside
                // (-330, 250] for the other types.
                if (currOffset <= -330f || currOffset > 550f)
                {
                    return;
                }
                // f is 0 when the offset equals m_flipNear and 1 at one m_mapSize further;
                // changeAngle caps it at 2.
                float f = (currOffset - DataManager.Instance.m_const.m_flipNear) / DataManager.Instance.m_const.m_mapSize;
                m_customMesh.changeAngle(f);
            }
            else if (m_type== FlipMapType.rotate)
            {
                if (currOffset <= -330f || currOffset > 250f)
                {
                    return;
                }
                float f = (currOffset - DataManager.Instance.m_const.m_rotNear) / DataManager.Instance.m_const.RotSpace;
                changeMeshAtlas(f);
            }
            else if(m_type == FlipMapType.alpha)
            {
                if (currOffset <= -330f || currOffset > 250f)
                {
                    return;
                }
                float f = (currOffset - DataManager.Instance.m_const.m_rotNear) / DataManager.Instance.m_const.RotSpace;
                changeMeshAtlasAlpha(f);
            }
            else if(m_type == FlipMapType.move)
            {
                if (currOffset <= -330f || currOffset > 250f)
                {
                    return;
                }
                float limitNear = DataManager.Instance.m_const.m_moveNear + m_moveSpaceOffset.x;
                float limitFar = DataManager.Instance.m_const.m_moveFar + m_moveSpaceOffset.y;
                // Each object's m_moveSpaceOffset shifts the shared near and far limits. An offset
                // at the near limit gives 0, and one at the far limit gives 1.
                float f = (currOffset - limitNear) / (limitFar - limitNear);
                changeMove(f);
            }
            else if(m_type == FlipMapType.scale)
            {
                if (currOffset <= -330f || currOffset > 250f)
                {
                    return;
                }
                float f = (currOffset - DataManager.Instance.m_const.m_scaleNear) / DataManager.Instance.m_const.ScaleSpace;
                changeScale(f);
            }
        }
    }

    private void changeScale(float f)
    {
        f = Mathf.Clamp(f, 0, 1);
        // Factors at or below m_scaleLimit snap to 0, collapsing the object instead of shrinking
        // it gradually.
        if (f <= DataManager.Instance.m_const.m_scaleLimit)
        {
            f = 0;
        }
        m_tran.localScale = m_initScale * f;
    }

    private void changeMove(float f)
    {
        // The factor is inverted: f of 1 or more keeps the initial position, and f of 0 or less
        // adds the whole m_moveOffset. f = 0.25 with the default (-100, 0, 0) moves x by -75.
        f = Mathf.Clamp(1 - f, 0, 1);
        Vector3 newPos = m_initPos + f*m_moveOffset;
        m_tran.localPosition = newPos;
    }

    private void changeMeshAtlasAlpha(float af)
    {
        UnityEngine.Color c = UnityEngine.Color.white;
        c.a = af;
        for (int i = 0; i < m_meshAtlas.Length; i++)
        {
            m_meshAtlas[i].colorTintState = MeshAtlas.ColorTintStateEnum.Tint_byCode;
            m_meshAtlas[i].color = c;
        }
    }

    private void changeMeshAtlas(float rf)
    {
        if (m_meshAtlas != null)
        {
            // Brightness is 0.5 + rf / 2, so rf 0 gives half grey and rf 1 gives white; alpha
            // stays 1.
            UnityEngine.Color c = UnityEngine.Color.white * (0.5f + rf / 2);
            c.a = 1;
            for (int i = 0; i < m_meshAtlas.Length; i++)
            {
                m_meshAtlas[i].colorTintState = MeshAtlas.ColorTintStateEnum.Tint_byCode;
                m_meshAtlas[i].color = c;
            }
        }
        Quaternion rot = m_tran.localRotation;
        Vector3 angle = rot.eulerAngles;
        // Mathf.Lerp clamps rf, so the x tilt runs from -60 to 45 degrees (rf 0.5 gives -7.5),
        // while y and z keep their current angles.
        angle.x = Mathf.Lerp(-60, 45, rf);
        rot = Quaternion.Euler(angle);
        m_tran.localRotation = rot;
    }
}
