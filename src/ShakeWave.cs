using UnityEngine;

/// <summary>
/// Feeds the shared render target and this object's viewport position to the wave shader every
/// frame.
/// </summary>
public class ShakeWave : MonoBehaviour {

    public Shader   m_shader;
    private MeshRenderer m_render;
    public Texture m_texture;
    public Camera m_camera;

	// Use this for initialization

    void Awake()
    {
        m_render = GetComponent<MeshRenderer>();
        // A new material per instance, so the texture and center set here do not touch other
        // renderers; it goes with this object.
        m_render.sharedMaterial = new Material(m_shader);
        m_render.sharedMaterial.SetTexture("_BumpTex", m_texture);
    }

	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        
        m_render.sharedMaterial.mainTexture = CommonRenderTarget.m_texture;
        Vector3 center = transform.position;
        center = m_camera.WorldToViewportPoint(center);
        m_render.sharedMaterial.SetVector("_Center",center);
	}

    void OnDestroy()
    {
        Destroy(m_render.sharedMaterial);
    }
}
