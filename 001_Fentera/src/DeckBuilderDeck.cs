/*
 * Represents one deck object in the deck-builder scene: it exposes its card containers, collider
 * and selectable, gives its mesh a material, and can drop it into place.
 */
using UnityEngine;

public class DeckBuilderDeck : MonoBehaviour
{
    // --- FIELDS ---

    [SerializeField]
    protected CardContainer m_container;

    [SerializeField]
    private CardContainer m_cardPoolContainer;

    [SerializeField]
    private CardAppearance m_appearance;

    [SerializeField]
    private MeshRenderer m_meshRenderer;

    private Collider m_collider;

    private UISelectable m_selectable;

    // --- PROPERTIES ---

    public CardContainer Container { get { return m_container; } }

    public CardContainer CardPoolContainer { get { return m_cardPoolContainer; } }

    public Collider Collider { get { return m_collider; } }

    /// <summary>
    /// Looked up on first use and cached afterwards.
    /// </summary>
    public UISelectable Selectable
    {
        get
        {
            if (m_selectable == null)
            {
                m_selectable = this.GetComponent<UISelectable>();
            }
            return m_selectable;
        }
    }

    // --- INTERFACE CLASS METHODS ---
    // --- INTERFACE CLASS PROPERTIES ---
    // --- OVERRIDE METHODS ---

    // --- PUBLIC / INTERNAL METHODS ---

    private void Awake()
    {
        // The material is chosen by the object's instance id.
        m_meshRenderer.material = m_appearance.GetMaterial(this.GetInstanceID().GetHashCode());
        m_collider = this.GetComponent<Collider>();
    }

    /// <summary>
    /// Places the mesh 3000 units above its local origin, then tweens it back to the origin over
    /// one second.
    /// </summary>
    public void TweenToPosition()
    {
        Vector3 start = new Vector3(0f, 3000f, 0f);
        Vector3 end = Vector3.zero;

        Transform transform = m_meshRenderer.transform;

        transform.localPosition = start;

        Go.to(transform, 1f, new GoTweenConfig().localPosition(end, false));
    }

    // --- PRIVATE / PROTECTED METHODS ---
}
