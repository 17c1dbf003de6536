/*
 * Publishes, through the static m_texture, the source of this camera's latest image pass, which it
 * copies to the destination unchanged; the first instance to wake becomes mInstance.
 */
using UnityEngine;

public class CommonRenderTarget : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		if (mInstance == null)
			mInstance = this;	
	}
	
	void Start () {
		
	}
	
	public static RenderTexture m_texture = null;
	public static CommonRenderTarget mInstance; 
    void OnRenderImage (RenderTexture source, RenderTexture destination) 
	{
		m_texture = source;
		Graphics.Blit (source, destination);
	}
	
}
