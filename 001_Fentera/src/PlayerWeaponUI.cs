/*
 * Drives the weapon ability ring: the ratio is how far the attack counter has moved from the last
 * ability use toward the next target, and the labels show those two counts. Init clears the
 * ability, hides the labels and replaces the weapon's HUD texture under the holder. It shows the
 * labels once the equipped weapon card has an ability. OnEnable registers the static Instance
 * before the base enable runs Init, and BossInit re-runs Init on request. UpdateRatio turns the
 * charged pings and tweens on or off when the unsmoothed ratio crosses full.
 */
using Fentera;
using UnityEngine;

/// <summary>
/// Player weapon ability UI prefab.
/// </summary>
public class PlayerWeaponUI : PlayerRadialStatUI
{
    /// <summary>
    /// Cleared in OnDisable only while it still points at this object, so disabling an older
    /// instance does not drop a newer one.
    /// </summary>
    public static PlayerWeaponUI Instance;

    [SerializeField]
    private UISprite m_vinculumSprite;
    [SerializeField]
    private Transform m_weaponHolder;
    [SerializeField]
    private UITweener[] m_increaseTweens;
    [SerializeField]
    private UITweener[] m_chargedTweens;
    [SerializeField]
    private Transform m_chargedPings;


    private Ability m_ability; // The active player ability
    private Model m_model; // Debug model showing the active vestige
    private bool m_isCharged; // Whether the weapon is fully charged
    private UITexture m_weaponSprite; // Temp sprite representing the weapon

    // ======================================================================
    // MonoBehaviour messages
    // ======================================================================

    private void OnDisable()
    {
        m_ability = null;
        if (Instance == this)
        {
            Instance = null;
        }
    }

    protected override void OnEnable()
    {
        // Set before base.OnEnable, so Instance is already this object while Init runs.
        Instance = this;
        base.OnEnable();
    }


    // ======================================================================
    // BossInterface
    // ======================================================================

    public void BossInit()
    {
        // Only rebinds data; the text and ring follow on the next Update.
        Init();
    }


    // ======================================================================
    // Data methods
    // ======================================================================


    protected override bool CanUpdate
    {
        get { return m_ability != null; }
    }

    protected override string CurrentString
    {
        get {return Current.ToString();}
    }

    protected override string TotalString
    {
        get { return Total.ToString();}
    }

    private int Current
    {
        get
        {
            // Example: counter 14, last use 10 and next target 18 give a Current of 4 out of a
            // Total of 8; a counter of 20 clamps to 8, and one below 10 clamps to 0.
            return Mathf.Clamp(m_ability.CurrentAttackCounter - m_ability.LastAttackCounterUse, 
                0, Total);
        }
    }

    private int Total
    {
        get {
            return m_ability.NextAttackCounterTarget -
                   m_ability.LastAttackCounterUse;
        }
    }


    // ======================================================================
    // Init methods
    // ======================================================================

    protected override void Init()
    {
        // Cleared first, so CanUpdate stays false when no card or ability is found.
        m_ability = null;

        // Hide UI by default
        CurrentLabel.enabled = false;
        TotalLabel.enabled = false;
        m_vinculumSprite.enabled = false;


        // Spy equipped weapon
        if (m_model != null)
        {
            Destroy(m_model.gameObject);
            m_model = null;
        }

        Player player = Player.Instance;
        if (player != null)
        {
            Weapon weapon = player.InventoryData.Weapon.Prefab.ResolveEquipmentPrefab() as Weapon;

            // Temporary until gfx for this are ready
            if (m_weaponSprite != null)
            {
                // The previous HUD texture object is destroyed before a new one may be created, so
                // re-running Init does not stack them.
                Destroy(m_weaponSprite.gameObject);
                m_weaponSprite = null;
            }
            if (weapon.HudTexturePrefab != null)
            {
                m_weaponSprite = Instantiate(weapon.HudTexturePrefab) as UITexture;
                m_weaponSprite.transform.SetParent(m_weaponHolder, false);
                m_weaponSprite.depth = 100;

                // Re-setup tween colour and alpha since they need a reference to these widgets
                foreach (TweenAlpha tween in m_weaponHolder.GetComponents<TweenAlpha>())
                {
                    tween.SetRect(m_weaponSprite);
                }
                foreach (TweenColor tween in m_weaponHolder.GetComponents<TweenColor>())
                {
                    tween.SetWidget(m_weaponSprite);
                }
            }

            EquipmentCard weaponCard = player.InventoryData.Weapon.Card;

            if (weaponCard != null)
            {
                // Grab data
                m_ability = weaponCard.Ability;

                if (m_ability != null)
                {
                    // Show UI
                    CurrentLabel.enabled = true;
                    TotalLabel.enabled = true;
                    m_vinculumSprite.enabled = true;
                }
            }
        }
    }


    protected override float CalculateRatio()
    {
        // When the ability can't be afforded or has no charges left, the ring reads 0; otherwise 4
        // of 8 gives 0.5.
        bool canUse = m_ability.CanAfford && m_ability.AreChargesRemaining;
        return (canUse ? Current : 0f) / Total;
    }


    protected override void UpdateRatio(float a_value, float a_smoothValue)
    {
        base.UpdateRatio(a_value, a_smoothValue);

        // Uses the target rather than the smoothed value, so the charged effects start as soon as
        // the counter is full; 8 of 8 gives 1.0.
        bool isCharged = a_value >= 1f;
        if (m_isCharged != isCharged)
        {
            m_isCharged = isCharged;

            m_chargedPings.gameObject.SetActive(m_isCharged);

            // Charging plays the ping children and the charged tweens forward; losing the charge
            // hides the pings and plays the charged tweens in reverse.
            if (m_isCharged)
            {
                var tweeners = m_chargedPings.GetComponentsInChildren<UITweener>();
                PlayTweens(tweeners);
                PlayTweens(m_chargedTweens);
            }
            else
            {
                PlayTweens(m_chargedTweens, true);
            }
        }
    }

    private void PingIncrease()
    {
        PlayTweens(m_increaseTweens);
    }
}
