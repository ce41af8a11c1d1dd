/*
 * Drives the artifact slot of the radial HUD: the base class calls Init when enabled and Update
 * each frame, and this subclass supplies the data and visual states. Init drops any previous card
 * and its ability subscriptions, reads the player's equipped artifact and places its HUD texture
 * under the holder. It subscribes to the ability's begin, complete and fail events to play tweens.
 * The ring ratio is the ability's cooldown progress, and OnUpdate compares usability and cooldown
 * with last frame's values, so the overlay fades or returns only on a change.
 */
using System;
using UnityEngine;


/// <summary>
/// Artifact UI prefab.
/// </summary>
public class PlayerArtifactUI : PlayerRadialStatUI
{
    [SerializeField]
    private UISprite m_backingSprite;
    [SerializeField]
    private UISprite m_infiniteSprite;
    [SerializeField]
    private Transform m_artefactHolder;
    [SerializeField]
    private UITweener[] m_readyTweens;
    [SerializeField]
    private UITweener[] m_abilityBeginTweens;
    [SerializeField]
    private UITweener[] m_abilityCompleteTweens;
    [SerializeField]
    private UITweener[] m_emptyTweens;
    [SerializeField]
    private UITweener[] m_notEmptyTweens;


    private EquipmentCard m_card; // The card of the equipped artifact
    private bool m_couldUse; // Whether we were able to use the ability last update
    private bool m_wasCoolingDown; // Whether the vestige was cooling down last update
    private UITexture m_artefactSprite; // Temp sprite representing the artefact


    // ======================================================================
    // MonoBehaviour messages
    // ======================================================================


    private void OnDisable()
    {
        // Also called at the start of Init, so re-initialising leaves no handlers attached to an
        // earlier card's ability.
        if (m_card != null && m_card.Ability != null)
        {
            m_card.Ability.OnBegin -= OnAbilityBegin;
            m_card.Ability.OnComplete -= OnAbilityComplete;
            m_card.Ability.OnFail -= OnAbilityComplete;
        }

        m_card = null;
    }


    // ======================================================================
    // Data methods
    // ======================================================================


    protected override bool CanUpdate
    {
        // Without an ability, the base class fades the slot and empties the ring on enable, and it
        // skips text and ratio updates.
        get { return m_card != null && m_card.Ability != null; }
    }


    protected override string CurrentString
    {
        // A negative quantity shows no count: the label text is empty and Init enables the
        // infinite sprite instead. Example: -1 gives an empty string, and 3 gives "3".
        get { return m_card.ArtifactQuantity < 0 ? string.Empty : m_card.ArtifactQuantity.ToString(); }
    }


    protected override string TotalString
    {
        get { throw new NotSupportedException(); }
    }


    private bool CoolingDown
    {
        get { return CanUpdate && m_card.Ability.IsCoolingDown; }
    }


    private bool CanUse
    {
        // Any nonzero quantity counts, so negative (infinite) quantities are usable and 0 is not.
        get { return CanUpdate && m_card.ArtifactQuantity != 0; }
    }


    protected override float CalculateRatio()
    {
        // Example: a CooldownPercent of 0.25 gives a ratio of 0.75; a quantity of 0 shows an empty
        // ring.
        if (!CanUse)
            return 0f;
        return 1f - m_card.Ability.CooldownPercent;
    }


    protected override void Init()
    {
        // Unsubscribes and clears m_card first, so a failed lookup below leaves the slot with no
        // card.
        OnDisable();

        // Spy equipped artifact
        CurrentLabel.enabled = false;
        // Every part starts hidden and is switched on only once a card is found.
        OverlaySprite.gameObject.SetActive(false);
        m_backingSprite.gameObject.SetActive(false);
        m_artefactHolder.gameObject.SetActive(false);
        m_infiniteSprite.enabled = false;

        Player player = Player.Instance;
        if (player != null)
        {
            Artifact.Data data = player.InventoryData.Artifact;
            if (data != null)
            {
                // Temporary until gfx for this are ready
                if (m_artefactSprite != null)
                {
                    // The earlier HUD texture is destroyed and its reference cleared before a new
                    // one may be created.
                    Destroy(m_artefactSprite);
                    m_artefactSprite = null;
                }

                // Get peeps for the hud texture
                if (data.Prefab != null)
                {
                    Artifact artefact = data.Prefab.ResolveEquipmentPrefab() as Artifact;

                    if (artefact.HudTexturePrefab != null)
                    {
                        m_artefactSprite = Instantiate(artefact.HudTexturePrefab) as UITexture;
                        m_artefactSprite.transform.SetParent(m_artefactHolder, false);
                        // Depth 100 draws the texture above lower-depth widgets in its panel.
                        m_artefactSprite.depth = 100;

                        // Re-setup tween colour and alpha since they need a reference to these widgets
                        foreach (TweenAlpha tween in m_artefactHolder.GetComponents<TweenAlpha>())
                        {
                            tween.SetRect(m_artefactSprite);
                        }
                        foreach (TweenColor tween in m_artefactHolder.GetComponents<TweenColor>())
                        {
                            tween.SetWidget(m_artefactSprite);
                        }
                    }
                }

                // Grab data
                m_card = data.Card;

                if (m_card != null)
                {
                    OverlaySprite.gameObject.SetActive(true);
                    m_backingSprite.gameObject.SetActive(true);
                    m_artefactHolder.gameObject.SetActive(true);

                    int quantity = m_card.ArtifactQuantity;
                    // The two branches cover every quantity, so exactly one of the label or the
                    // infinite sprite is enabled.
                    if (quantity >= 0)
                    {
                        CurrentLabel.enabled = true;
                    }
                    else if (quantity < 0)
                    {
                        m_infiniteSprite.enabled = true;
                    }

                    if (m_card.Ability != null)
                    {
                        m_card.Ability.OnBegin += OnAbilityBegin;
                        // OnFail shares the completion handler and is unsubscribed in OnDisable.
                        m_card.Ability.OnComplete += OnAbilityComplete;
                        m_card.Ability.OnFail += OnAbilityComplete;
                    }
                }
            }
        }

        // Baselines for OnUpdate's change detection, taken after the new card is in place so the
        // first frame does not repeat the transition.
        m_couldUse = CanUse;
        m_wasCoolingDown = CoolingDown;

        if (m_couldUse)
        {
            Show();
            StopTweens(m_emptyTweens);
            PlayTweens(m_notEmptyTweens, false);
        }
        else
        {
            Fade();
            StopTweens(m_notEmptyTweens);
            PlayTweens(m_emptyTweens, false);
        }
    }


    protected override void OnUpdate()
    {
        // A change in usability sets the overlay and swaps the empty and not-empty tweens.
        bool canUse = CanUse;
        if (m_couldUse != canUse)
        {
            // Show/hide ui based on vestige being on cooldown or not
            if (canUse)
            {
                Show();
                StopTweens(m_emptyTweens);
                PlayTweens(m_notEmptyTweens, false);
            }
            else
            {
                Fade();
                StopTweens(m_notEmptyTweens);
                PlayTweens(m_emptyTweens, false);
            }

            // Update the last state
            m_couldUse = canUse;
        }

        if (canUse)
        {
            // Cooldown is tracked only while usable; m_wasCoolingDown keeps its last usable value
            // meanwhile, so a change during an unusable spell is acted on when usability returns.
            bool coolingDown = CoolingDown;
            if (m_wasCoolingDown != coolingDown)
            {
                // Show/hide ui based on vestige being on cooldown or not
                if (coolingDown)
                {
                    Fade();
                }
                else
                {
                    Show();
                }

                // Update the last state
                m_wasCoolingDown = coolingDown;
            }
        }
    }


    protected override void UpdateRatio(float a_value, float a_smoothValue)
    {
        base.UpdateRatio(a_value, a_smoothValue);

        // The base Update calls this only when the ratio changes, so the ready tweens play once as
        // the smoothed ring reaches full, and on enable if it is already full.
        if (a_smoothValue >= 1f)
        {
            PlayTweens(m_readyTweens);
        }
    }


    // ======================================================================
    // Event receivers
    // ======================================================================


    private void OnAbilityBegin(Ability a_ability)
    {
        PlayTweens(m_abilityBeginTweens);
    }


    /// <summary>
    /// Also subscribed to OnFail, so a failed use plays the same completion tweens.
    /// </summary>
    private void OnAbilityComplete(Ability a_ability)
    {
        PlayTweens(m_abilityCompleteTweens);
    }
}
