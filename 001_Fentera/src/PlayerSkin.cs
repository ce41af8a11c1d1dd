/*
 * Swaps the default renderers of a character's body, head, helm and hood for PlayerSkinReplacement
 * objects. Each slot pairs a serialized SkinGroup with the replacement currently in it. A Set call
 * first restores any previous replacement, then hides the group's renderers and exchanges parents:
 * the replacement moves under the group's Parent, and the old renderers move to where the
 * replacement came from. Clear finds which slot holds a given replacement by reference, empties it
 * and undoes the swap.
 */
using System;
using UnityEngine;

/*============================================================================*/
/*									PLAYER SKIN													      */
/*============================================================================*/
public class PlayerSkin : MonoBehaviour
{
	/// <summary>
	/// A slot's attachment point, plus the default renderers that a replacement hides and
	/// reparents.
	/// </summary>
	[Serializable]
	public class SkinGroup
	{
		public Transform Parent;
		public Renderer[] Renderers;
	}


	[SerializeField] private SkinGroup m_body;
	[SerializeField] private SkinGroup m_head;
	[SerializeField] private SkinGroup m_helm;
	[SerializeField] private SkinGroup m_hood;


	/// <summary>
	/// The replacement in each slot, or null when the defaults show. Clear matches against these by
	/// reference.
	/// </summary>
	private PlayerSkinReplacement m_bodyReplacement;
	private PlayerSkinReplacement m_headReplacement;
	private PlayerSkinReplacement m_helmReplacement;
	private PlayerSkinReplacement m_hoodReplacement;


	public SkinGroup BodySkinGroup
	{
		get
		{
			return m_body;
		}
	}

	public SkinGroup HeadSkinGroup
	{
		get
		{
			return m_head;
		}
	}

	public SkinGroup HelmSkinGroup
	{
		get
		{
			return m_helm;
		}
	}

	public SkinGroup HoodSkinGroup
	{
		get
		{
			return m_hood;
		}
	}


	/// <summary>
	/// Setting the same replacement again clears it and then reapplies it.
	/// </summary>
	public void SetBodyReplacement( PlayerSkinReplacement a_replacement )
	{
		if( m_bodyReplacement != null )
		{
			ClearReplacement( m_body, m_bodyReplacement );
		}

		SetReplacement( m_body, a_replacement );
		m_bodyReplacement = a_replacement;
	}

	/// <summary>
	/// Every slot restores its default renderers before a new replacement is set. The stored
	/// reference is then overwritten.
	/// </summary>
	public void SetHeadReplacement( PlayerSkinReplacement a_replacement )
	{
		if( m_headReplacement != null )
		{
			ClearReplacement( m_head, m_headReplacement );
		}

		SetReplacement( m_head, a_replacement );
		m_headReplacement = a_replacement;
	}

	public void SetHelmReplacement( PlayerSkinReplacement a_replacement )
	{
		if( m_helmReplacement != null )
		{
			ClearReplacement( m_helm, m_helmReplacement );
		}

		SetReplacement( m_helm, a_replacement );
		m_helmReplacement = a_replacement;
	}

	public void SetHoodReplacement( PlayerSkinReplacement a_replacement )
	{
		if( m_hoodReplacement != null )
		{
			ClearReplacement( m_hood, m_hoodReplacement );
		}

		SetReplacement( m_hood, a_replacement );
		m_hoodReplacement = a_replacement;
	}

	/// <summary>
	/// Only the first slot whose stored reference matches is emptied, and a replacement held by no
	/// slot changes nothing. The group passed in is the one restored, so callers pass the group for
	/// the replacement's category, as PlayerSkinReplacement.Clear does.
	/// </summary>
	public void Clear( SkinGroup a_skinGroup, PlayerSkinReplacement a_currentReplacement )
	{
		if( a_currentReplacement == null )
			return;

		bool found = false;
		if( a_currentReplacement == m_bodyReplacement )
		{
			found = true;
			m_bodyReplacement = null;
		}
		else if( a_currentReplacement == m_headReplacement )
		{
			found = true;
			m_headReplacement = null;
		}
		else if( a_currentReplacement == m_helmReplacement )
		{
			found = true;
			m_helmReplacement = null;
		}
		else if( a_currentReplacement == m_hoodReplacement )
		{
			found = true;
			m_hoodReplacement = null;
		}

		if( found )
		{
			ClearReplacement( a_skinGroup, a_currentReplacement );
		}
	}

	/// <summary>
	/// Undoes SetReplacement. While applied, the replacement's parent is the group's Parent, so the
	/// defaults move back there and are shown again. ResetReplacement then returns the replacement
	/// to the container it recorded.
	/// </summary>
	private static void ClearReplacement( SkinGroup a_skinGroup, PlayerSkinReplacement a_currentReplacement )
	{
		Transform currentReplacementTransform = a_currentReplacement.transform;
		Transform currentReplacementParent = currentReplacementTransform.parent;
		foreach( Renderer existingRenderer in a_skinGroup.Renderers )
		{
			existingRenderer.transform.parent = currentReplacementParent;
		}
		foreach( Renderer existingRenderer in a_skinGroup.Renderers )
		{
			existingRenderer.gameObject.SetActive( true );
		}

		a_currentReplacement.ResetReplacement();
	}

	/// <summary>
	/// The replacement's old parent is read before the replacement moves, so the hidden defaults
	/// end up exactly where the replacement was. The whole replacement hierarchy then takes the
	/// layer of the slot's Parent.
	/// </summary>
	private static void SetReplacement( SkinGroup a_skinGroup, PlayerSkinReplacement a_replacement )
	{
		foreach( Renderer existingRenderer in a_skinGroup.Renderers )
		{
			existingRenderer.gameObject.SetActive( false );
		}

		Transform replacementTransform = a_replacement.transform;
		Transform replacementParent = replacementTransform.parent;
		replacementTransform.parent = a_skinGroup.Parent;
		foreach( Renderer existingRenderer in a_skinGroup.Renderers )
		{
			existingRenderer.transform.parent = replacementParent;
		}

		ObjectUtils.SetLayerRecursively( a_replacement.gameObject, a_skinGroup.Parent.gameObject.layer );
	}
}
