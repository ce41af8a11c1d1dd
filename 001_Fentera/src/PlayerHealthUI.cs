/*
 * Drives the health ring: the base class polls CalculateRatio each frame and smooths the ring
 * toward it, and this subclass maps the smoothed ratio onto a heart fill sprite and a low-health
 * mode. Init captures Player.Instance and subscribes to its damage event to play ping tweens, and
 * OnDisable unsubscribes. The number shown follows the smoothed ratio, so it counts down along
 * with the animation.
 */
using UnityEngine;

/// <summary>
/// Player health bar prefab.
/// </summary>
public class PlayerHealthUI : PlayerRadialStatUI
{
    [SerializeField]
    private UISprite m_heartFill; // Child of overlay sprite
    /// <summary>
    /// x and y are the fill amounts for an empty and a full ring; the ratio maps linearly between
    /// them.
    /// </summary>
    [SerializeField]
    private Vector2 m_heartFillBounds;
    [SerializeField]
    private UITweener[] m_pingTweens;
    [SerializeField]
    private Transform m_lowHealthPings;
    [SerializeField]
    private UITweener[] m_lowHealthTweens;
    [SerializeField]
    private UITweener[] m_normalHealthTweens;


    private Player m_player; // The local player whose health we are showing
    private bool m_lowHealth; // Whether health bar is showing in low health mode


    // ======================================================================
    // MonoBehaviour messages
    // ======================================================================


    private void OnDisable()
    {
        if (m_player != null && m_player.Destroyable != null)
        {
            m_player.Destroyable.OnDamaged -= OnDamaged;
        }
        m_player = null;
    }


    // ======================================================================
    // Data methods
    // ======================================================================


    protected override bool CanUpdate
    {
        get { return m_player != null; }
    }


    protected override string CurrentString
    {
        // Uses the smoothed LastRatio, so the number moves with the ring. Subtracting 0.1 keeps
        // float noise from rounding up: Total 100 and LastRatio 0.38000001 give ceil(37.9) = 38,
        // not 39, and LastRatio 0.375 gives ceil(37.4) = 38.
        get 
        {
            // Display the 'partial' health as same as current health
            int value = Mathf.CeilToInt(Total * LastRatio - 0.1f);
            return value.ToString();
        }
    }


    protected override string TotalString
    {
        get { return Mathf.CeilToInt(Total).ToString(); }
    }


    private float Current
    {
        // Rounded up, so fractional health counts as a whole point; for example, 37.2 becomes 38.
        get { return Mathf.Ceil(m_player.Destroyable.CurrentHealth); }
    }


    private float Total
    {
        get { return m_player.Destroyable.CurrentMaxHealth; }
    }


    // ======================================================================
    // Init methods
    // ======================================================================


    protected override void Init()
    {
        m_player = Player.Instance;

        if (m_player != null && m_player.Destroyable != null)
        {
            m_player.Destroyable.OnDamaged += OnDamaged;
        }
    }


    // ======================================================================
    // Update methods
    // ======================================================================


    protected override void UpdateRatio(float a_value, float a_smoothValue)
    {
        base.UpdateRatio(a_value, a_smoothValue);

        // With bounds (0.2, 0.8), a ratio of 0.25 gives 0.25 * 0.6 + 0.2 = 0.35; a ratio of 0
        // gives a fill of 0 rather than 0.2, so an empty heart shows empty.
        if (LastRatio > 0f)
        {
            // Set the heart fill to correspond with the calculated bounds
            m_heartFill.fillAmount = LastRatio * (m_heartFillBounds.y - m_heartFillBounds.x) + m_heartFillBounds.x;
        }
        else
        {
            m_heartFill.fillAmount = 0f;
        }

        // Low mode holds at or below 20% of max health, such as 20 of 100.
        SetLowHealth(LastRatio <= 0.2f);
    }

    private void SetLowHealth(bool a_value)
    {
        // Acts only on a change, so tweens are not restarted each frame; because the flag starts
        // false, the first call changes anything only when health is low.
        if (m_lowHealth == a_value)
        {
            return;
        }

        m_lowHealth = a_value;

        m_lowHealthPings.gameObject.SetActive(m_lowHealth);

        if (m_lowHealth)
        {
            StopTweens(m_normalHealthTweens);
            PlayTweens(m_lowHealthTweens);
        }
        else
        {
            StopTweens(m_lowHealthTweens);
            PlayTweens(m_normalHealthTweens);
        }
    }


    protected override float CalculateRatio()
    {
        // Example: 37.2 of 100 health gives 38 / 100 = 0.38.
        return Current / Total;
    }


    // ======================================================================
    // Event receivers
    // ======================================================================


    private void OnDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage)
    {
        PlayTweens(m_pingTweens);
    }
}
