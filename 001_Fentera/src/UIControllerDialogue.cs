/*
 * Controller tutorial dialogue that highlights the control hints the player has not yet seen on
 * the active input device style. Seen flags are stored in the profile's KeyData as ints set to 1,
 * under keys built from a fixed prefix, the device style and a section name. OnEnable shows each
 * section using the flags as they were before it writes them, so a hint is bright only the first
 * time it appears and dimmed after that. ShouldShow reports whether any relevant hint is still
 * unseen.
 */
using System;
using Fentera.Data;
using InControl;
using UnityEngine;

public class UIControllerDialogue : UIDialogue
{
    [SerializeField]
    private ButtonSetup m_base = null;
    [SerializeField]
    private ButtonSetup m_counter = null;
    [SerializeField]
    private ButtonSetup m_weaponAbility = null;
    [SerializeField]
    private ButtonSetup m_artifact = null;
    [SerializeField]
    private ButtonSetup m_companion = null;
    /// <summary>
    /// Alpha used for dimmed sprites, labels and tags.
    /// </summary>
    [SerializeField]
    private float m_hideAlpha = 0.1f;

    [SerializeField]
    private UIGrid[] m_grids = null;

    private readonly string m_controlTutorialKey = "CONTROL_TUTORIAL_SEEN";

    private string KeyPrefix
    {
        get
        {
            // Keys include the device style, so each style keeps its own seen flags, for example
            // CONTROL_TUTORIAL_SEEN_<style>_base.
            return m_controlTutorialKey + "_" + InputManager.ActiveDevice.DeviceStyle + "_";
        }
    }

    private string BaseKey
    {
        get { return KeyPrefix + "base"; }
    }

    public string WeaponAbilityKey
    {
        get { return KeyPrefix + "weaponAbility"; }
    }

    public string ArtifactKey
    {
        get { return KeyPrefix + "artifact"; }
    }

    public string CompanionKey
    {
        get { return KeyPrefix + "companion"; }
    }

    private bool SeenBase
    {
        get { return ProfileManager.Instance.Profile.KeyData.GetInt(BaseKey, 0) == 1; }
    }

    private bool HasCounter
    {
        get { return true; }
    }

    private bool SeenWeaponAbility
    {
        get { return ProfileManager.Instance.Profile.KeyData.GetInt(WeaponAbilityKey, 0) == 1; }
    }

    private bool HasWeaponAbility
    {
        get { return PlayerController.Instance.Inventory.Weapon.GetComponent<Ability>() != null; }
    }

    private bool SeenArtifact
    {
        get { return ProfileManager.Instance.Profile.KeyData.GetInt(ArtifactKey, 0) == 1; }
    }

    private bool HasArtifact
    {
        get { return PlayerController.Instance.Inventory.Artifact != null; }
    }

    private bool SeenCompanion
    {
        get { return ProfileManager.Instance.Profile.KeyData.GetInt(CompanionKey, 0) == 1; }
    }

    /// <summary>
    /// False outside combat; otherwise true when the Ref of any friendly spawner template carries a
    /// CompanionRef component.
    /// </summary>
    private bool HasCompanion
    {
        get
        {
            if (CombatEncounter.Instance == null)
                return false;

            var spawners = CombatEncounter.Instance.FriendlySpawners;
            for (int iSpawner = 0; iSpawner < spawners.Count; iSpawner++)
            {
                foreach (var template in spawners[iSpawner].Templates)
                {
                    if (template.Ref.GetComponent<CompanionRef>() != null)
                        return true;
                }
            }

            return false;
        }
    }

    public bool ShouldShow
    {
        get
        {
            // True unless the base hint has been seen and every feature the player currently has
            // has also been seen. For example, a seen base hint with an unseen equipped artifact
            // gives true.
            return
                !(
                    SeenBase &&
                    (!HasWeaponAbility || SeenWeaponAbility) &&
                    (!HasArtifact || SeenArtifact) &&
                    (!HasCompanion || SeenCompanion)
                    );
        }
    }

    void OnEnable()
    {
        var keyData = ProfileManager.Instance.Profile.KeyData;

        // The base and counter sections share BaseKey. On the first showing they are valid and
        // unseen, so they appear at full alpha; after that they are invalid and seen, so they are
        // dimmed.
        m_base.Show(!SeenBase, SeenBase, m_hideAlpha);
        m_counter.Show(!SeenBase, SeenBase, m_hideAlpha);
        if (!SeenBase)
            keyData.SetInt(BaseKey, 1);

        // Each Show call runs before its SetInt, so it still sees the old flag. The flag is
        // written only when the feature is present.
        m_weaponAbility.Show(HasWeaponAbility, SeenWeaponAbility, m_hideAlpha);
        if (HasWeaponAbility && !SeenWeaponAbility)
            keyData.SetInt(WeaponAbilityKey, 1);

        m_artifact.Show(HasArtifact, SeenArtifact, m_hideAlpha);
        if (HasArtifact && !SeenArtifact)
            keyData.SetInt(ArtifactKey, 1);

        m_companion.Show(HasCompanion, SeenCompanion, m_hideAlpha);
        if (HasCompanion && !SeenCompanion)
            keyData.SetInt(CompanionKey, 1);

        // Grids are repositioned after the roots are toggled so the layout matches the sections
        // now shown.
        foreach (var grid in m_grids)
        {
            grid.repositionNow = true;
        }
    }

    [Serializable]
    public class ButtonSetup
    {
        [SerializeField]
        private GameObject[] m_roots = null;
        [SerializeField]
        private UISprite[] m_buttonSprites = null;
        [SerializeField]
        private UILabel[] m_buttonLabels = null;
        [SerializeField]
        private UIWidget[] m_tagWidgets = null;

        /// <summary>
        /// When a section is neither valid nor seen, its roots are hidden and its sprites and
        /// labels dimmed, and its tags are left unchanged. Otherwise the roots are shown, and
        /// sprites and labels are at full alpha only when valid and unseen. Tags are at full alpha
        /// when valid and unseen, and dimmed when seen.
        /// </summary>
        public void Show(bool a_isValid, bool a_seen, float a_hideAlpha)
        {
            if (!a_isValid && !a_seen)
            {
                foreach (var root in m_roots)
                {
                    root.SetActive(false);
                }
                foreach (var sprite in m_buttonSprites)
                {
                    sprite.alpha = a_hideAlpha;
                }
                foreach (var label in m_buttonLabels)
                {
                    label.alpha = a_hideAlpha;
                }
            }
            else
            {
                foreach (var root in m_roots)
                {
                    root.SetActive(true);
                }
                foreach (var sprite in m_buttonSprites)
                {
                    sprite.alpha = (!a_isValid || a_seen) ? a_hideAlpha : 1f;
                }
                foreach (var label in m_buttonLabels)
                {
                    label.alpha = (!a_isValid || a_seen) ? a_hideAlpha : 1f;
                }
                foreach (var widget in m_tagWidgets)
                {
                    if (a_isValid)
                    {
                        widget.alpha = a_seen ? a_hideAlpha : 1f;
                    }
                    else
                    {
                        widget.alpha = a_seen ? a_hideAlpha : 0f;
                    }
                    
                }
            }
        }
    }
}
