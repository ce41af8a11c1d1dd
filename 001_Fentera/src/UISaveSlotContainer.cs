/*
 * Presents one save slot in a slot list and turns input on it into events. Assigning Data redraws
 * the labels, icon and buttons through UpdateVisual, and HasData decides throughout whether the
 * slot counts as empty. InitSelection reads HasData, so its result depends on Data being set
 * first; it adds or removes the delete and mod selectables in the slot's group and links their
 * navigation. Select maps a chosen selectable to OnLoadSave, OnDeleteSave or OnModSave for an
 * owner that listens. DeleteSlot, ModSlot and CloneSlot act on the profile collection through
 * ProfileUtils using this slot's SlotIndex.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Fentera.Data;
using Fentera.Platform.Models;

public class UISaveSlotContainer : MonoBehaviour
{
#region Inspector

    #region Selectables

    [Header("Selectables")]
#pragma warning disable 0649
    [SerializeField]
    private UISelectableGroup m_selectableGroup;

    [SerializeField]
    private UISelectable m_selectable;

    [SerializeField]
    private UISelectable m_deleteButtonSelectable_Standalone;

    [SerializeField]
    private UISelectable m_deleteButtonSelectable_Other;

    [SerializeField]
    private UISelectable m_modButtonSelectable;
    #endregion

    #region Labels

    [Header("Labels")]
    [SerializeField]
    private UILabel m_SlotNameLabel;

    [SerializeField]
    private UILabel m_SlotDateLabel;

    [SerializeField]
    private UILabel m_SubheadingLabel;

    [SerializeField]
    private UILabel m_PercentLabel;

    #endregion

    #region Sprites and Objects

    [Header("Sprite Objects")]
    [SerializeField]
    private GameObject m_HighlightSprite;

    [SerializeField]
    private UISprite m_ChallengeSpriteIcon;

    [SerializeField]
    private UIPanel m_ModPing;

    [Header("Default Sprites")]
    [SerializeField]
    private string m_MapSpriteName = "gui_pause_forfeit_icon";

    [SerializeField]
    private string m_EmptySpriteName = "gui_icon_backing";

    #endregion

    #region Strings

    [Header("Strings")]
    [SerializeField]
    private StringLink m_EmptyString;

    [SerializeField]
    private StringLink m_ChallengeMapString;

    #endregion
#pragma warning restore 0649
#endregion

#region Properties

    public string SlotNameDisplay { set { m_SlotNameLabel.text = value; } }
    public string PercentDisplay { set { m_PercentLabel.text = value; } }
    public string SlotDateDisplay { set { m_SlotDateLabel.text = value; } }
    public string SubheadingDisplay { set { m_SubheadingLabel.text = value; } }
    /// <summary>
    /// Backing field for Data; assign through Data so the visuals are redrawn.
    /// </summary>
    private SlotData m_Data;

    public int Slot { get; set; }

    public SlotData Data
    {
        get
        {
            return m_Data;
        }
        set
        {
            m_Data = value;
            UpdateVisual();
        }
    }

    public UISelectableGroup SelectableGroup
    {
        get
        {
            return m_selectableGroup;
        }
    }

    public UISelectable Selectable
    {
        get
        {
            return m_selectable;
        }
    }
    
    public UISelectable DeleteSelectable
    {
        get
        {
            return m_deleteButtonSelectable_Standalone;
        }
    }

    public UISelectable ModSelectable
    {
        get { return m_modButtonSelectable; }
    }

    public UIButtonColor ModButton
    {
        get { return m_modButtonSelectable.GetComponent<UIButtonColor>(); }
    }

    /// <summary>
    /// Lazy iterator: HasData is read when it is enumerated, so the mod selectable is included only
    /// if the slot has data at that moment.
    /// </summary>
    public IEnumerable<UISelectable> BottomRowSelectables
    {
        get
        {
            yield return Selectable;

            if (HasData)
            {
                yield return ModSelectable;
            }
        }
    }

    /// <summary>
    /// A slot whose SlotData exists but has null ProfileData still counts as empty.
    /// </summary>
    public bool HasData { get { return m_Data != null && m_Data.ProfileData != null; } }

#endregion

#region Controls

    public event Action<UISaveSlotContainer> OnLoadSave;
    public event Action<UISaveSlotContainer> OnDeleteSave;
    public event Action<UISaveSlotContainer> OnModSave;

#endregion

#region Monobehaviors
    /// <summary>
    /// Paired with OnDestroy, so the group stops calling OnFocus once this container is gone.
    /// </summary>
    private void Awake () {
       m_selectableGroup.OnFocus += OnFocus;  
    }

    private void OnDestroy () {
       m_selectableGroup.OnFocus -= OnFocus; 
    }
#endregion

#region Public Methods
    public void InitSelection()
    {
        UISelectableGroup selectionGroup = SelectableGroup;
        UISelectable topSelectable = Selectable; 

        // The Contains checks keep repeated calls from adding duplicates to the group.
        if (!selectionGroup.Contains(topSelectable))
        {
            selectionGroup.Add(topSelectable);

        }

        if (HasData)
        {
            UISelectable deleteSelectable = DeleteSelectable;
            if (!selectionGroup.Contains(deleteSelectable))
            {
                selectionGroup.Add(deleteSelectable);
            }

            // Navigation for a filled slot: main goes right to delete, delete goes left to main
            // and down to mod, and mod goes up to delete and left to main.
            topSelectable.selectOnRight = deleteSelectable;
            deleteSelectable.selectOnLeft = topSelectable;

            UISelectable modSelectable = ModSelectable;

            if (!selectionGroup.Contains(modSelectable))
            {
                selectionGroup.Add(modSelectable);
            }

            deleteSelectable.selectOnDown = modSelectable;
            modSelectable.selectOnUp = deleteSelectable;
            modSelectable.selectOnLeft = topSelectable; 
        }

        else
        {
            // An empty slot has its delete and mod selectables removed and main's right link
            // cleared, so navigation cannot reach the buttons UpdateVisual hides.
            UISelectable deleteSelectable = DeleteSelectable;
            if (selectionGroup.Contains(deleteSelectable))
            {
                selectionGroup.Remove(deleteSelectable);
            }

            topSelectable.selectOnRight = null;

            UISelectable modSelectable = ModSelectable;

            if (selectionGroup.Contains(modSelectable))
            {
                selectionGroup.Remove(modSelectable);
            }
        }

        // The container's name is appended on every call; for example, a selectable named Button
        // in container Slot1 becomes 'Button Slot1', and a second call makes it 'Button Slot1
        // Slot1'.
        topSelectable.gameObject.name += " " + gameObject.name; 
        selectionGroup.DefaultSelectable = topSelectable; 
    }

    private void OnFocus(UISelectableGroup a_group, bool a_focus)
    {
        // The highlight follows focus both ways; the hover effect fires only on gaining focus.
        m_HighlightSprite.SetActive(a_focus);

        if (a_focus)
        {
            UIManager.Instance.TriggerEffect("save_slot_hover");
        }
    }

    private void UpdateVisual()
    {
        // Empty slot: placeholder name, blank date and percent, empty icon, and both delete
        // buttons plus the mod button hidden.
        if (!HasData)
        {
            UIUtils.SetLabelText(m_SlotNameLabel, m_EmptyString);
            SlotDateDisplay = string.Empty;
            PercentDisplay = string.Empty;
            m_ChallengeSpriteIcon.spriteName = m_EmptySpriteName;

            m_deleteButtonSelectable_Standalone.gameObject.SetActive(false);
            m_deleteButtonSelectable_Other.gameObject.SetActive(false);
            m_modButtonSelectable.gameObject.SetActive(false);
        }

        else
        {
            // A challenge id matching a challenge prefab gives the challenge's icon, title and
            // presence subheading; an unknown id falls back to the same map display as having no
            // id. In every filled case the slot's SlotName goes into the percent label.
            if (!string.IsNullOrEmpty(m_Data.CurrentChallengeId))
            {
                ChallengeCard challengeCard = ChallengeManager.Instance.ChallengeCardPrefabs.FirstOrDefault(c => c.CardData.Id == m_Data.CurrentChallengeId);
                if (challengeCard != null)
                {

                    m_ChallengeSpriteIcon.spriteName = challengeCard.ChallengePrefab.SpriteName;
                    
                    string displayString = challengeCard.Title.GetValue(challengeCard.StringLibrary);

                    SlotNameDisplay = displayString;
                    PercentDisplay = m_Data.SlotName;
                        
                    PlatformPresence challengePresence = challengeCard.PlatformPresence;
                    SubheadingDisplay = challengePresence.String.GetValue(challengeCard.StringLibrary);
                }

                else
                {
                    m_ChallengeSpriteIcon.spriteName = m_MapSpriteName;

                    PercentDisplay = m_Data.SlotName;
                    UIUtils.SetLabelText(m_SlotNameLabel, m_ChallengeMapString);
                }
            }

            else
            {
                m_ChallengeSpriteIcon.spriteName = m_MapSpriteName;

                PercentDisplay = m_Data.SlotName;
                UIUtils.SetLabelText(m_SlotNameLabel, m_ChallengeMapString);
            }
          
            // LastSavedTime is converted to local time and shown as the short date, a space, then
            // the short time.
            DateTime localTime = m_Data.LastSavedTime.ToLocalTime();

            SlotDateDisplay = localTime.ToShortDateString() + " " + localTime.ToShortTimeString();

            DeleteSelectable.gameObject.SetActive(true);

            ModSelectable.gameObject.SetActive(true);

            UIButtonColor modButton = ModButton;

            // A slot that already uses mods gets its mod selectable and button disabled; other
            // slots get them re-enabled, so reusing a container for different data resets this
            // state.
            if (m_Data.UsesMods)
            {
                ModSelectable.IsEnabled = false;
                modButton.isEnabled = false;
                modButton.state = UIButtonColor.State.Disabled;
            }
            else
            {
                ModSelectable.IsEnabled = true;
                modButton.isEnabled = true;
                modButton.state = UIButtonColor.State.Normal;
            }

            // The mod ping shows only when ModManager.Instance evaluates true, it has at least one
            // mod, and ProfileUtils.HasModdedSlots returns false for the profile collection.
            bool modToggle = ModManager.Instance && ModManager.Instance.Mods.Count > 0 && !ProfileUtils.HasModdedSlots(ProfileManager.Instance.ProfileCollection);

            m_ModPing.gameObject.SetActive(modToggle);
        }
    }

    /// <summary>
    /// Any other selectable is ignored, and an event with no subscribers is skipped.
    /// </summary>
    public void Select(UISelectable a_selectable)
    {
        // Load the game
        if (a_selectable == m_selectable)
        {
            if (OnLoadSave != null)
            {
                OnLoadSave(this);
            }
        }

        // Delete save
        else if (a_selectable == DeleteSelectable)
        {
            if (OnDeleteSave != null)
            {
                OnDeleteSave(this);
            }
        }

        else if (a_selectable == ModSelectable && OnModSave != null)
        {
            OnModSave(this);
        }
    }

    public void DeleteSlot()
    {
        // Requires existing Data, since its SlotIndex is read. Assigning Data redraws once, the
        // save runs asynchronously, and the four labels are then blanked before a second
        // UpdateVisual redraws them from the new Data.
        Data = ProfileUtils.ClearDataInSlot(ProfileManager.Instance.ProfileCollection, m_Data.SlotIndex);
        ProfileManager.Instance.SaveAsync(false);
        SlotNameDisplay = string.Empty;
        PercentDisplay = string.Empty;
        SlotDateDisplay = string.Empty;
        SubheadingDisplay = string.Empty;
        UpdateVisual();
    }

    public int CloneSlot()
    {
        // Returns the index of the clone; this container's Data is unchanged and no save is
        // started here.
        SlotData SlotClone = ProfileUtils.CloneDataInSlot(ProfileManager.Instance.ProfileCollection, m_Data.SlotIndex);

        return SlotClone.SlotIndex;
    }

    public void ModSlot()
    {
        // Like DeleteSlot, this replaces Data with the modded slot data and starts an async save;
        // the explicit UpdateVisual redraws again after the setter's redraw.
        Data = ProfileUtils.ModDataInSlot(ProfileManager.Instance.ProfileCollection, m_Data.SlotIndex);
        ProfileManager.Instance.SaveAsync(false);
        UpdateVisual();
    }
#endregion
}
