/*
 * Draws the common render target through a new m_shader material, and each frame passes the shader
 * this object's position in the UI camera's view.
 */
using UnityEngine;

public class MeshShakeWave : MonoBehaviour {

    public Shader m_shader;
    public Texture2D m_texture;
    public float m_param=0;
    Camera m_camera;
    MeshRenderer m_render;

    void Awake()
    {
        m_render = this.GetComponent<MeshRenderer>();
        Material mat = new Material(m_shader);
        mat.SetTexture("_BumpTex", m_texture);
        m_render.sharedMaterial = mat;
        foreach (var c in Camera.allCameras)
        {
            if (c.name == "CameraUI"){
                m_camera = c;
                break;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        ;
    }

    // Update is called once per frame
    void Update()
    {
        m_render.sharedMaterial.mainTexture = CommonRenderTarget.m_texture;
        Vector3 pos = this.transform.position;
        pos = m_camera.WorldToViewportPoint(pos);
        // x and y run from 0 to 1 across the view, and w carries m_param.
        Vector4 center = pos;
        center.w = m_param;
        m_render.sharedMaterial.SetVector("_Center", center);

    }
}
