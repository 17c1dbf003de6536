/*
 * Gives a particle renderer a material that samples the common render target and, during play, the
 * emitter's position in the view of the camera named Camera.
 */
using UnityEngine;

/// <summary>
/// Runs in the editor too, so the material texture updates outside play mode.
/// </summary>
[ExecuteInEditMode]
public class ParticalScale : MonoBehaviour
{
    public Shader m_shader;
    public Texture2D m_texture;
    public Vector4 m_param = new Vector4(0.5f,0,0,0);
    Camera m_camera;
    ParticleSystemRenderer m_render;
    bool m_hasInit = false;

    void Awake()
    {
        m_render = this.GetComponent<ParticleSystemRenderer>();
        // An existing material is reused and its _Param overwritten, which affects every renderer
        // sharing it.
        if (m_render.sharedMaterial == null)
        {
            Material mat = new Material(m_shader);
            mat.SetTexture("_BumpTex", m_texture);
            m_render.sharedMaterial = mat;
        }
        m_render.sharedMaterial.SetVector("_Param", m_param);
        foreach (var c in Camera.allCameras)
        {
            if (c.name == "Camera")
            {
                m_camera = c;
                break;
            }
        }
        m_hasInit = true;
        m_render.sharedMaterial.mainTexture = CommonRenderTarget.m_texture; 
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!m_hasInit)
        {
            this.Awake();
        }
        m_render.sharedMaterial.mainTexture = CommonRenderTarget.m_texture;
        Vector3 pos = this.transform.position;
        pos = m_camera.WorldToViewportPoint(pos);
        // In edit mode only the texture is refreshed; _Center is written while playing.
        if (Application.isPlaying)
        {
            m_render.sharedMaterial.SetVector("_Center", pos);
        }
    }
}
