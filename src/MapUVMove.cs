/*
 * Scrolls a CustomMesh's UVs each frame from another transform's local z.
 */
using UnityEngine;

public class MapUVMove : MonoBehaviour
{
    private CustomMesh m_mesh;
    public float m_factor;
    public Transform m_offsetTarget;

    public void Awake()
    {
        m_mesh = GetComponent<CustomMesh>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = m_offsetTarget.localPosition;
        // The window is one unit tall: z 2 and factor 0.5 give V from 0 to 1.
        float offsetV = pos.z * m_factor;
        m_mesh.m_yMax = offsetV;
        m_mesh.m_yMin = offsetV - 1.0f;
        m_mesh.changeUV();
    }
}
