using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pooled model that shows a card: its face material, its UI panel, its idle and one-shot
/// animations, and the extra components (art, shard markers) its bindings add on top. A card takes
/// one from the pool in BuildCardTemplate and gives it back through Free.
/// </summary>
public class CardTemplate : MonoBehaviour
{
    public enum IdleAnim
    {
        None,
        Idle,
        Float,
    }

    public enum Animation
    {
        Jump,
    }

    /// <summary>
    /// A component prefab that is added under the named attach node of the template's model
    /// while a card uses the template.
    /// </summary>
    [Serializable]
    public class ComponentBinding
    {
        public string AttachNode;
        public MonoBehaviour Prefab;
    }

    [SerializeField]
    private AnimatedProp m_animatedProp;

    [SerializeField]
    private UIPanel m_panel;

    [SerializeField]
    private Renderer m_cardRenderer;

    [SerializeField]
    private List<ComponentBinding> m_componentBindings = new List<ComponentBinding>();

    [SerializeField]
    private string m_idleTrigger = "idle";

    [SerializeField]
    private string m_floatTrigger = "float";

    [SerializeField]
    private string m_jumpTrigger = "jump";

    private Card m_card;
    private Material m_cardMaterial;
    private IdleAnim m_idleAnim = IdleAnim.None;
    private int m_panelBaseDepth;
    private List<MonoBehaviour> m_components = new List<MonoBehaviour>();

    public Card Card
    {
        get { return m_card; }
    }

    public AnimatedProp AnimatedProp
    {
        get
        {
            if (m_animatedProp == null)
            {
                m_animatedProp = GetComponent<AnimatedProp>();
            }
            return m_animatedProp;
        }
    }

    public UIPanel Panel
    {
        get { return m_panel; }
    }

    public List<ComponentBinding> ComponentBindings
    {
        get { return m_componentBindings; }
    }

    public Material CardMaterial
    {
        get { return m_cardMaterial; }
        set
        {
            m_cardMaterial = value;
            if (m_cardRenderer != null && value != null)
            {
                m_cardRenderer.sharedMaterial = value;
            }
        }
    }

    private void Awake()
    {
        if (m_panel != null)
        {
            m_panelBaseDepth = m_panel.depth;
        }
    }

    /// <summary>
    /// Binds the template to a_card and adds the bound components.
    /// </summary>
    public void Set(Card a_card)
    {
        m_card = a_card;
        m_idleAnim = IdleAnim.None;

        RemoveComponents();

        Model model = (AnimatedProp != null) ? AnimatedProp.Model : GetComponent<Model>();
        for (int i = 0; i < m_componentBindings.Count; i++)
        {
            ComponentBinding binding = m_componentBindings[i];
            if (binding == null || binding.Prefab == null)
            {
                continue;
            }

            Transform parent = null;
            if (model != null && !string.IsNullOrEmpty(binding.AttachNode))
            {
                parent = model.FindAttachNode(binding.AttachNode);
            }
            if (parent == null)
            {
                parent = transform;
            }

            MonoBehaviour component = ObjectUtils.Instantiate(binding.Prefab, parent, false);
            m_components.Add(component);
        }
    }

    /// <summary>
    /// Unbinds a_card and returns the template to its pool; a card that no longer owns the
    /// template frees nothing.
    /// </summary>
    public void Free(Card a_card)
    {
        if (m_card != a_card)
        {
            return;
        }

        RemoveComponents();

        m_card = null;
        m_cardMaterial = null;
        m_idleAnim = IdleAnim.None;
        if (m_panel != null)
        {
            m_panel.depth = m_panelBaseDepth;
        }

        ObjectUtils.Destroy(gameObject);
    }

    /// <summary>
    /// Switches the looping animation; asking for the one already playing does nothing.
    /// </summary>
    public void TriggerIdleAnim(IdleAnim a_idleAnim)
    {
        if (a_idleAnim == m_idleAnim || a_idleAnim == IdleAnim.None)
        {
            return;
        }

        m_idleAnim = a_idleAnim;
        SetTrigger(a_idleAnim == IdleAnim.Float ? m_floatTrigger : m_idleTrigger);
    }

    public void TriggerAnimation(Animation a_animation)
    {
        switch (a_animation)
        {
            case Animation.Jump:
                SetTrigger(m_jumpTrigger);
                break;
        }
    }

    private void SetTrigger(string a_trigger)
    {
        if (string.IsNullOrEmpty(a_trigger) || AnimatedProp == null)
        {
            return;
        }

        Animator animator = AnimatedProp.Animator;
        if (animator != null)
        {
            animator.SetTrigger(a_trigger);
        }
    }

    private void RemoveComponents()
    {
        for (int i = 0; i < m_components.Count; i++)
        {
            if (m_components[i] != null)
            {
                ObjectUtils.Destroy(m_components[i].gameObject);
            }
        }
        m_components.Clear();
    }
}
