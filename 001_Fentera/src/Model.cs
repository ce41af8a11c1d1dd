using System;
using System.Collections.Generic;
using RootMotion.Dynamics;
using UnityEngine;

/// <summary>
/// The visual body of a character, prop or card: its attach nodes (single and multiple), renderer
/// groups, animator, skinned attachments and accessories. Created under its owner with Create.
/// </summary>
public class Model : MonoBehaviour
{
	#region Types

	[Serializable]
	public class AttachNode
	{
		public string m_name;
		public Transform m_node;
	}

	[Serializable]
	public class MultiAttachNode
	{
		public string m_name;
		public Transform[] m_nodes;
	}

	[Serializable]
	public class RendererGroup
	{
		public string m_name;
		public Renderer[] m_renderers;
	}

	/// <summary>
	/// A prefab instantiated onto a named attach node of a model.
	/// </summary>
	[Serializable]
	public class PrefabAttach
	{
		public GameObject m_prefab;
		public string m_attachTo;
		public int m_dynamicBoneLayer;

		[NonSerialized]
		public GameObject Instance;
	}

	#endregion Types

	#region Inspector Variables

	[SerializeField]
	private AttachNode[] m_attachNodes = new AttachNode[0];
	[SerializeField]
	private MultiAttachNode[] m_multiAttachNodes = new MultiAttachNode[0];
	[SerializeField]
	private RendererGroup[] m_rendererGroups = new RendererGroup[0];
	[SerializeField]
	private PrefabAttach[] m_accessories = new PrefabAttach[0];

	#endregion

	#region Member Variables

	private Dictionary<string, Transform> m_attachNodeLookup;
	private List<SkinnedAttachment> m_skinnedAttachments = new List<SkinnedAttachment>();
	private List<EffectInstance> m_effectInstances = new List<EffectInstance>();

	private Animator m_animator;
	private AnimatorProxy m_animatorProxy;
	private PuppetMaster m_puppetMaster;
	private int m_seed;
	private bool m_initialised;

	#endregion

	#region Properties

	public Animator Animator
	{
		get
		{
			CacheComponents();
			return m_animator;
		}
	}

	public AnimatorProxy AnimatorProxy
	{
		get
		{
			CacheComponents();
			return m_animatorProxy;
		}
	}

	public PuppetMaster PuppetMaster
	{
		get
		{
			CacheComponents();
			return m_puppetMaster;
		}
	}

	/// <summary>
	/// Picks the variants of effects played on this model; never negative.
	/// </summary>
	public int Seed
	{
		get { return m_seed; }
	}

	public List<SkinnedAttachment> SkinnedAttachments
	{
		get { return m_skinnedAttachments; }
	}

	#endregion

	#region Static Functions

	/// <summary>
	/// Instantiates a_prefab under a_parent and initialises it for a_owner.
	/// </summary>
	public static Model Create(Model a_prefab, Transform a_parent, IModelOwner a_owner = null)
	{
		if (a_prefab == null)
		{
			return null;
		}

		Model model = ObjectUtils.Instantiate(a_prefab, a_parent, false);
		model.Init(a_owner);
		return model;
	}

	/// <summary>
	/// As Create, but reuses an instance from the prefab's pool.
	/// </summary>
	public static Model CreateFromPool(Model a_prefab, Transform a_parent, IModelOwner a_owner = null)
	{
		if (a_prefab == null)
		{
			return null;
		}

		Model model = PoolManager.Instance[a_prefab].Get(a_parent) as Model;
		model.Init(a_owner);
		return model;
	}

	#endregion

	#region Unity Functions

	private void Awake()
	{
		m_seed = UnityEngine.Random.Range(0, int.MaxValue);
	}

	#endregion

	#region Public Functions

	/// <summary>
	/// Sets the model up for a_owner (none for models on cards and panels); a_slot is the inventory
	/// slot an equipment model is worn in.
	/// </summary>
	public void Init(IModelOwner a_owner = null, InventorySlot a_slot = null)
	{
		InitInternal(a_owner);
	}

	/// <summary>
	/// Records an effect instance running on this model; the effect manager removes it again once
	/// its controllers are done.
	/// </summary>
	public void Add(EffectInstance a_effectInstance)
	{
		if (!m_effectInstances.Contains(a_effectInstance))
		{
			m_effectInstances.Add(a_effectInstance);
		}
	}

	public void Remove(EffectInstance a_effectInstance)
	{
		m_effectInstances.Remove(a_effectInstance);
	}

	/// <summary>
	/// The latest instance of a_effect on this model, or null.
	/// </summary>
	public EffectInstance GetEffectInstance(Effect a_effect)
	{
		for (int i = m_effectInstances.Count - 1; i >= 0; --i)
		{
			if (m_effectInstances[i].SourceEffect == a_effect)
			{
				return m_effectInstances[i];
			}
		}
		return null;
	}

	public Transform FindAttachNode(string a_name)
	{
		if (string.IsNullOrEmpty(a_name))
		{
			return null;
		}

		BuildAttachNodeLookup();

		Transform node;
		if (m_attachNodeLookup.TryGetValue(a_name, out node) && node != null)
		{
			return node;
		}

		// Nodes that are not listed are found by name in the hierarchy
		node = ObjectUtils.FindChild(transform, a_name);
		if (node != null)
		{
			m_attachNodeLookup[a_name] = node;
		}
		return node;
	}

	public Transform[] FindMultiAttachNode(string a_name)
	{
		for (int i = 0; i < m_multiAttachNodes.Length; ++i)
		{
			if (m_multiAttachNodes[i].m_name == a_name)
			{
				return m_multiAttachNodes[i].m_nodes;
			}
		}

		Transform single = FindAttachNode(a_name);
		return single != null ? new Transform[] { single } : new Transform[0];
	}

	public Renderer[] FindRendererGroupRenderers(string a_name)
	{
		for (int i = 0; i < m_rendererGroups.Length; ++i)
		{
			if (m_rendererGroups[i].m_name == a_name)
			{
				return m_rendererGroups[i].m_renderers;
			}
		}

		// Without a group, the renderers under the multi attach node of that name are used
		List<Renderer> renderers = new List<Renderer>();
		Transform[] nodes = FindMultiAttachNode(a_name);
		for (int i = 0; i < nodes.Length; ++i)
		{
			if (nodes[i] != null)
			{
				renderers.AddRange(nodes[i].GetComponentsInChildren<Renderer>());
			}
		}
		return renderers.ToArray();
	}

	/// <summary>
	/// Points every attach node that was a_source at a_target.
	/// </summary>
	public void UpdateAttachNode(Transform a_source, Transform a_target)
	{
		for (int i = 0; i < m_attachNodes.Length; ++i)
		{
			if (m_attachNodes[i].m_node == a_source)
			{
				m_attachNodes[i].m_node = a_target;
			}
		}

		for (int i = 0; i < m_multiAttachNodes.Length; ++i)
		{
			Transform[] nodes = m_multiAttachNodes[i].m_nodes;
			for (int j = 0; j < nodes.Length; ++j)
			{
				if (nodes[j] == a_source)
				{
					nodes[j] = a_target;
				}
			}
		}

		m_attachNodeLookup = null;
	}

	/// <summary>
	/// Attaches the accessories that are not attached yet and initialises those that are models.
	/// </summary>
	public void UpdateAccessories(IModelOwner a_owner)
	{
		for (int i = 0; i < m_accessories.Length; ++i)
		{
			PrefabAttach accessory = m_accessories[i];
			if (accessory.m_prefab == null || accessory.Instance != null)
			{
				continue;
			}

			Transform attachTo = FindAttachNode(accessory.m_attachTo);
			accessory.Instance = ObjectUtils.Instantiate(accessory.m_prefab, attachTo != null ? attachTo : transform, false);

			Model model = accessory.Instance.GetComponent<Model>();
			if (model != null)
			{
				model.Init(a_owner);
			}
		}
	}

	#endregion

	#region Private Functions

	private void InitInternal(IModelOwner a_owner)
	{
		CacheComponents();
		BuildAttachNodeLookup();

		// Skinned attachments follow the skeleton of the model they are attached to
		m_skinnedAttachments.Clear();
		m_skinnedAttachments.AddRange(GetComponentsInChildren<SkinnedAttachment>(true));

		Model parentModel = transform.parent != null ? transform.parent.GetComponentInParent<Model>() : null;
		if (parentModel != null && parentModel != this)
		{
			for (int i = 0; i < m_skinnedAttachments.Count; ++i)
			{
				m_skinnedAttachments[i].RemapBones(parentModel.transform);
			}
		}

		// Attachments (variations, sigils) set themselves up for the model and its owner
		ModelAttachment[] attachments = GetComponentsInChildren<ModelAttachment>(true);
		for (int i = 0; i < attachments.Length; ++i)
		{
			attachments[i].Init(this, a_owner);
		}

		m_initialised = true;
	}

	private void CacheComponents()
	{
		if (m_animator == null)
		{
			m_animator = GetComponentInChildren<Animator>(true);
			m_animatorProxy = m_animator != null ? new AnimatorProxy(m_animator) : null;
		}

		if (m_puppetMaster == null)
		{
			m_puppetMaster = GetComponentInChildren<PuppetMaster>(true);
		}
	}

	private void BuildAttachNodeLookup()
	{
		if (m_attachNodeLookup != null && m_initialised)
		{
			return;
		}

		m_attachNodeLookup = new Dictionary<string, Transform>();
		for (int i = 0; i < m_attachNodes.Length; ++i)
		{
			AttachNode node = m_attachNodes[i];
			if (!string.IsNullOrEmpty(node.m_name) && node.m_node != null)
			{
				m_attachNodeLookup[node.m_name] = node.m_node;
			}
		}
	}

	#endregion
}
