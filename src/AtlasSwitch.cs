/*
 * Replaces an atlas's sprite list and texture with those of an English atlas when the language is
 * English.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AtlasSwitch
{
	public UIAtlas m_atlas;
	public UIAtlas m_enAtlas;

    public AtlasSwitch()
    {
    }

    /// <summary>
    /// Copies the English sprites and texture into m_atlas, then drops the English atlas reference
    /// whatever the language.
    /// </summary>
    public void switchTex(Language lang)
	{

		if(lang == Language.English)
		{
			m_atlas.spriteList = m_enAtlas.spriteList;
			m_atlas.spriteMaterial.mainTexture = m_enAtlas.spriteMaterial.mainTexture;
		}
		
		m_enAtlas = null;
	}
    
	/// <summary>
	/// Exchanges sprites and texture between the two atlases, so a second call restores both.
	/// </summary>
	public void switchBack(Language lang)
	{
		if(lang == Language.English)
		{
			List<UISpriteData> templist = m_atlas.spriteList;
			Texture tempTexture = m_atlas.spriteMaterial.mainTexture;
			
			m_atlas.spriteList = m_enAtlas.spriteList;
			m_atlas.spriteMaterial.mainTexture = m_enAtlas.spriteMaterial.mainTexture;
			
			m_enAtlas.spriteList = templist;
			m_enAtlas.spriteMaterial.mainTexture = tempTexture;
		}
	}
}
