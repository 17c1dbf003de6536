/*
 * Ties textures to the object's active state. Each TextureToLoad pairs a Resources path with a
 * UITexture, and LoadTexture assigns every texture on enable and clears every one on disable.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureToLoad
{
    public string m_name;
    public UITexture m_texture;

    public void load()
    {
        // The as-cast yields null when the asset is missing or is not a Texture2D, which leaves
        // the UITexture blank.
        Texture2D mainTexture = Resources.Load(this.m_name) as Texture2D;
        this.m_texture.mainTexture = mainTexture;
    }

    public void unload()
    {
        // Only the reference on the UITexture is dropped here.
        this.m_texture.mainTexture = null;
    }
}

public class LoadTexture : MonoBehaviour
{
    public TextureToLoad[] m_textures;

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnDisable()
    {
        for (int i = 0; i < this.m_textures.Length; i++)
        {
            this.m_textures[i].unload();
        }
    }

    private void OnEnable()
    {
        for (int i = 0; i < this.m_textures.Length; i++)
        {
            this.m_textures[i].load();
        }
    }
}
