/*
 * A piece of replacement geometry that installs itself into the PlayerSkin slot chosen by its
 * category. On Start it records its container and finds a model through a Controller, or else an
 * AnimatedProp, above its parent. It then hands itself to that model's PlayerSkin, which reparents
 * it. Clear and ResetReplacement take it back out and return it to the container recorded at
 * Start.
 */
using System;
using UnityEngine;

/*============================================================================*/
/*									PLAYER SKIN REPLACEMENT										  */
/*============================================================================*/
public class PlayerSkinReplacement : MonoBehaviour
{
	public enum Category
	{
		Body,
		Head,
		Helm,
		Hood
	}

	[SerializeField] private Category m_category;

	/// <summary>
	/// Filled in Awake with the renderers under this object. PlayerSkin uses them to hide and
	/// restore defaults.
	/// </summary>
	private Renderer[] m_renderers;


	public Renderer[] Renderers
	{
		get
		{
			return m_renderers;
		}
	}

	private PlayerSkin m_playerSkin;
	private Model m_parentModel;

	/// <summary>
	/// The parent at Start, before PlayerSkin moves this object. ResetReplacement puts the object
	/// back here.
	/// </summary>
	private Transform m_originalContainer;

	private void Awake()
	{
		m_renderers = GetComponentsInChildren<Renderer>();
	}

	private void Start()
	{
		m_originalContainer = transform.parent;

		m_parentModel = null;

		Controller controller = transform.parent.GetParent<Controller>();
		if( controller != null )
		{
			m_parentModel = controller.Model;
		}
		else
		{
			AnimatedProp animatedProp = transform.parent.GetParent<AnimatedProp>();
			if( animatedProp != null )
			{
				m_parentModel = animatedProp.Model;
			}
		}

		ApplySkinReplacement();
	}

	/// <summary>
	/// Nothing happens when Start found no Controller or AnimatedProp model.
	/// </summary>
	public void ApplySkinReplacement()
	{
		if( m_parentModel != null )
		{
			m_playerSkin = m_parentModel.GetComponent<PlayerSkin>();
			Apply( m_playerSkin );

			//if its the head which we are changing... rebind stops old exported animations from overriding the skeleton
			if( m_category == Category.Head && null != m_parentModel.Animator )
			{
				m_parentModel.Animator.Rebind();
			}
		}
	}

	/// <summary>
	/// A null skin is ignored, and a category outside the four throws NotSupportedException.
	/// </summary>
	public void Apply( PlayerSkin a_playerSkin )
	{
		if( a_playerSkin != null )
		{
			switch( m_category )
			{
				case Category.Body:
					a_playerSkin.SetBodyReplacement( this );
					break;
				case Category.Head:
					a_playerSkin.SetHeadReplacement( this );
					break;
				case Category.Helm:
					a_playerSkin.SetHelmReplacement( this );
					break;
				case Category.Hood:
					a_playerSkin.SetHoodReplacement( this );
					break;
				default:
					throw new System.NotSupportedException();
			}
		}
	}

	/// <summary>
	/// Picks the skin group for this category, so that PlayerSkin restores the matching defaults.
	/// </summary>
	public void Clear( PlayerSkin a_playerSkin )
	{
		PlayerSkin.SkinGroup skinGroup = null;
		switch( m_category )
		{
			case Category.Body:
				skinGroup = a_playerSkin.BodySkinGroup;
				break;
			case Category.Head:
				skinGroup = a_playerSkin.HeadSkinGroup;
				break;
			case Category.Helm:
				skinGroup = a_playerSkin.HelmSkinGroup;
				break;
			case Category.Hood:
				skinGroup = a_playerSkin.HoodSkinGroup;
				break;
			default:
				throw new System.NotSupportedException();
		}

		a_playerSkin.Clear( skinGroup, this );
	}

	/// <summary>
	/// PlayerSkin calls this when it restores a slot. Before Start has run, the recorded container
	/// is still null, so the object would be left with no parent.
	/// </summary>
	public void ResetReplacement()
	{
		this.transform.parent = m_originalContainer;
	}
}
