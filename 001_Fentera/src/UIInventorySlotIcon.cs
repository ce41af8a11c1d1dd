/*
 * Animates one slot's icon in step with that slot. Awake subscribes to the slot's delegates, and
 * Start subscribes to hover on its container. On init the icon snaps to the slot's screen x. Push
 * back and bring forward play its sprite tweens. Expand stops hover scaling and moves the icon to
 * its local origin with the line tweens, and retract reverses this back to the saved start
 * position. Each new Go tween first destroys the previous one held in the same field.
 */
using UnityEngine;

public class UIInventorySlotIcon : MonoBehaviour
{
    [SerializeField]
    private UIInventorySlot m_slot = null;
    [SerializeField]
    private UIInventorySlotSprite m_slotSprite = null;
    [SerializeField]
    private UITweener[] m_spriteTweeners = null;
    [SerializeField]
    private UITweener[] m_lineTweeners = null;
    [SerializeField]
    private float m_hoveredScale = 1.5f;

    private Vector3 m_startPosition = Vector3.zero;

    private GoTween m_posTween = null;
    private GoTween m_scaleTween = null;
    
    private void Awake()
    {
        m_slot.OnInit += OnSlotInit;
        m_slot.OnPushBack += OnSlotPushBack;
        m_slot.OnBringForward += OnSlotBringForward;
        m_slot.OnExpand += OnSlotExpand;
        m_slot.OnRetract += OnSlotRetract;
    }

    private void Start()
    {
        m_slot.Container.Selectable.OnHoverEvent += OnSlotHovered;
    }

    private void OnDestroy()
    {
        m_slot.OnPushBack -= OnSlotPushBack;
        m_slot.OnBringForward -= OnSlotBringForward;
        m_slot.OnExpand -= OnSlotExpand;
        m_slot.OnRetract -= OnSlotRetract;

        m_slot.Container.Selectable.OnHoverEvent -= OnSlotHovered;
    }
    
    private void OnSlotInit(UIInventorySlot a_slot)
    {
        // Snap this to the correct location
        // First find where the Slot is on screen
        Vector3 screenPointSlot = UI3D.Instance.UICamera.cachedCamera.WorldToScreenPoint(m_slot.transform.position);
        // Just grab the Y from here
        Vector3 screenPointThis = UI2D.Instance.UICamera.cachedCamera.WorldToScreenPoint(transform.position);
        // Combines the slot's screen x, taken through the UI3D camera, with this icon's own screen
        // y and depth. The result is converted back through the UI2D camera, so the icon lines up
        // horizontally with a slot that is drawn by a different camera.
        screenPointThis.x = screenPointSlot.x;
        // Saved so that OnSlotRetract can tween the icon back to this world position.
        m_startPosition = UI2D.Instance.UICamera.cachedCamera.ScreenToWorldPoint(screenPointThis);
        transform.position = m_startPosition;
    }
    
    private void OnSlotPushBack(UIInventorySlot a_slot)
    {
        foreach (var tween in m_spriteTweeners)
        {
            // Sprites hide with no delay. When coming forward they wait 0.2 s before playing.
            tween.delay = 0f;
            tween.PlayReverse();
        }
    }

    private void OnSlotBringForward(UIInventorySlot a_slot)
    {
        if (m_slotSprite != null)
        {
            // The sprite name is picked again before showing, so a subclass such as the shield
            // sprite reflects the current inventory.
            m_slotSprite.Set();
        }

        foreach (var tween in m_spriteTweeners)
        {
            tween.delay = 0.2f;
            tween.PlayForward();
        }
    }

    private void OnSlotExpand(UIInventorySlot a_slot)
    {
        // Move into the correct position
        m_slot.Container.Selectable.OnHoverEvent -= OnSlotHovered;
        // Hover scaling was unsubscribed just above and is resubscribed in OnSlotRetract.
        if (m_posTween != null)
        {
            m_posTween.destroy();
        }
        // Moves to the local origin over 0.2 s.
        m_posTween = Go.to(
            transform,
            0.2f,
            new GoTweenConfig().localPosition(Vector3.zero));
        
        foreach (var tween in m_lineTweeners)
        {
            tween.delay = 0.2f;
            tween.PlayForward();
        }
    }

    private void OnSlotRetract(UIInventorySlot a_slot)
    {
        if (m_slotSprite != null)
        {
            m_slotSprite.Set();
        }

        // Pairs with the unsubscribe in OnSlotExpand.
        m_slot.Container.Selectable.OnHoverEvent += OnSlotHovered;
        if (m_posTween != null)
        {
            m_posTween.destroy();
        }

        foreach (var tween in m_lineTweeners)
        {
            tween.delay = 0f;
            tween.PlayReverse();
        }
        // Starts after a 0.2 s delay and tweens the world position, which matches how
        // m_startPosition was computed.
        m_posTween = Go.to(
            transform,
            0.2f,
            new GoTweenConfig().setDelay(0.2f).position(m_startPosition));
    }

    private void OnSlotHovered(UISelectable a_selectable, bool a_hover)
    {
        if (m_scaleTween != null)
        {
            m_scaleTween.destroy();
        }

        // With the default hovered scale, hovering tweens to 1.5 and leaving tweens back to 1 over
        // 0.1 s.
        float scale = a_hover ? m_hoveredScale : 1f;
        m_scaleTween = Go.to(
            transform,
            0.1f,
            new GoTweenConfig().scale(scale));
    }
}
