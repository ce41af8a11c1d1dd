/*
 * Turns a shader keyword on or off on every target material of a model in one call. When asked, it
 * also assigns the brimstone textures, the glow color and a strength of 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShaderKeywordBrimstone : ShaderProperty
{
	[SerializeField]
	private string m_keyword;

	[SerializeField]
	private bool m_enabled;

	[SerializeField]
	private string[] m_multiNodes;

	[SerializeField]
	private bool m_setMaterialProperties;

	[SerializeField]
	private Texture2D m_brimstoneCracksAlbedoHeight;

	[SerializeField]
	private Texture2D m_brimstoneCracksEmissionMask;

	[SerializeField]
	private Texture2D m_brimstoneCracksNormal;

	[SerializeField]
	private Texture2D m_brimstoneMetallicGloss;

	[SerializeField]
	private Texture2D m_brimstoneLavaFlow;

	[SerializeField]
	[ColorUsage(showAlpha: true, hdr: true, 0f, 8f, 0.125f, 3f)]
	private Color m_brimstoneGlowColor = Color.white;

	/// <summary>
	/// Play applies everything at once, so it never reports as running.
	/// </summary>
	public override bool IsActive => false;

	public override void Play(Model a_model)
	{
		List<Material> targetMats = ShaderProperty.GetTargetMats(a_model, m_multiNodes);
		foreach (Material item in targetMats)
		{
			if (m_enabled)
			{
				item.EnableKeyword(m_keyword);
			}
			else
			{
				item.DisableKeyword(m_keyword);
			}
			// The textures and strength are set whether the keyword was just enabled or disabled.
			if (m_setMaterialProperties)
			{
				item.SetTexture("_BrimstoneCracksAlbedoHeight", m_brimstoneCracksAlbedoHeight);
				item.SetTexture("_BrimstoneCracksEmissionMask", m_brimstoneCracksEmissionMask);
				item.SetTexture("_BrimstoneCracksNormal", m_brimstoneCracksNormal);
				item.SetTexture("_BrimstoneMetallicGloss", m_brimstoneMetallicGloss);
				item.SetTexture("_BrimstoneLavaFlow", m_brimstoneLavaFlow);
				item.SetColor("_BrimstoneGlowColor", m_brimstoneGlowColor);
				item.SetFloat("_BrimstoneStrength", 1f);
			}
		}
	}
}
