/*
 * Holds the serialized data for one addon set: id, localised text links, colours, art, the addon
 * links it groups, the platforms it ships on and how it is unlocked. Addons resolves the links
 * each time it is read. IsUnlocked combines play mode, platform membership and the set's AddonType
 * to decide whether AddonManager may apply the set. Text comes from a LocalStringLibrary component
 * that NewItem adds and StringLibrary looks up and caches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Fentera.Platform;
using Fentera.Platform.Models;
using Fentera.Annotations;

/// <summary>
/// This class contains all the resources and asset links need for data entry for the Addon.
/// </summary>
public class AddonSet : MonoBehaviour, IAsset, ISerializationCallbackReceiver, IStringLibraryOwner
{
    /// <summary>
    /// Free sets need their id activated in the profile collection, Paid sets ask the platform
    /// plugin, and Auto sets unlock wherever the current platform is listed.
    /// </summary>
    public enum AddonType
    {
        Free,
        Paid,
        Auto,
    }

    [SerializeField]
    string m_id;

    /// <summary>
    /// Exposed read-only through AssetGuid, and nothing in this class assigns it.
    /// </summary>
    [SerializeField, HideInInspector]
    private string m_assetGuid;

    [SerializeField]
    StringLink m_title;

    [SerializeField]
    StringLink m_description;

    [SerializeField]
    StringLink m_contentsDescription;

    [SerializeField]
    StringLink m_shortDescription;

    [SerializeField]
    Color m_primaryColour;

    [SerializeField]
    Color m_secondaryColour;

    [SerializeField, AssetBundleLink(typeof(Texture), "addonart")]
    string m_addonArt;

    [SerializeField]
    List<AddonLink> m_addonLinks = new List<AddonLink>();

    /// <summary>
    /// An empty list makes HasPlatform false and, in play mode, keeps the set locked whatever its
    /// type.
    /// </summary>
    [SerializeField]
    List<Game.Platform> m_availablePlatforms;

    [SerializeField]
    AddonType m_addonType;

    /// <summary>
    /// Passed to the platform plugin only when the set is Paid.
    /// </summary>
    [SerializeField]
    PlatformAdditionalContent m_platformAdditionalContent;

    [SerializeField]
    bool m_assetVisible;

    // Runtime only
    LocalStringLibrary m_stringLibrary;

    public string Id { get { return m_id; } set { m_id = value; } }

    /// <summary>
    /// The prefix test ignores case and 9 is the length of "addonset_", so an object named
    /// "AddonSet_Winter" shows as "Winter".
    /// </summary>
    public string DisplayName { get { return name.StartsWith("addonset_", System.StringComparison.OrdinalIgnoreCase) ? name.Substring(9) : name; } }

    /// <summary>
    /// The links are resolved again on every read, so callers get a fresh sequence each time.
    /// </summary>
    public IEnumerable<Addon> Addons { get { return m_addonLinks.Resolve<AddonLink, Addon>(); } }

    public List<AddonLink> AddonLinks { get { return m_addonLinks; } }

    public AddonType AddonSetType { get { return m_addonType; } }

    public string Image { get { return m_addonArt; } }

    public StringLink Title { get { return m_title; } }

    public StringLink Description { get { return m_description; } }

    public StringLink ContentsDescription { get { return m_contentsDescription; } }

    public StringLink ShortDescription { get { return m_shortDescription; } }

    public Color PrimaryColour { get { return m_primaryColour; } }

    public Color SecondaryColour { get { return m_secondaryColour; } }

    public bool HasPlatform { get { return m_availablePlatforms.Count > 0; } }

    public bool IsAvailableOnPlatform { get { return m_availablePlatforms.Contains(Game.GetPlatform()); } }

    public bool IsUnlocked
    {
        get
        {
            // Outside play mode every set counts as unlocked, whatever its platforms or type.
            if(Application.isPlaying)
            {
                if (IsAvailableOnPlatform)
                {
                    switch (m_addonType)
                    {
                        case AddonType.Auto:
                            return true;
                        case AddonType.Free:
                            // A missing profile collection leaves a free set locked.
                            return ProfileManager.Instance.ProfileCollection != null && ProfileManager.Instance.ProfileCollection.ActivatedFreeAddons.Contains(Id);
                        case AddonType.Paid:
                            if (Application.isPlaying)
                            {
                                // Ask the current platform plugin if the addon is eligible
                                IPlatform platform = PlatformLocator.GetCurrentPlatform();
                                // With no platform plugin found, a paid set stays locked.
                                if (platform == null)
                                {
                                    return false;
                                }
                                // Return whether the additional content is unlocked
                                return platform.IsAdditionalContentAvailable(m_platformAdditionalContent);
                            }
                            return true;

                        default:
                            return false;
                    }
                }

                return false;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Reads the same asset list that ApplyNewAddons walks.
    /// </summary>
    public static IEnumerable<AddonSet> AllAddonSets
    {
        get { return AssetManager.Instance.AddonSets.Assets; }
    }

    /// <summary>
    /// Shares m_id with Id, so setting either changes both.
    /// </summary>
    public string AssetId {
        get { return m_id; }
        set { m_id = value; }
    }

    public string AssetGuid {
        get { return m_assetGuid; }
    }

    /// <summary>
    /// StringLibrary depends on this component and returns null until it exists.
    /// </summary>
    public void NewItem()
    {
        // Add the String Library
        gameObject.AddComponent<LocalStringLibrary>();
    }

    public void OnAfterDeserialize()
    {

    }

    public void OnBeforeSerialize()
    {

    }

    public StringLibrary StringLibrary
    {
        get
        {
            // A null result is not cached, so the lookup repeats on each access until the
            // component is found.
            if (m_stringLibrary == null)
            {
                m_stringLibrary = GetComponent<LocalStringLibrary>();
            }
            return m_stringLibrary;
        }
    }
}
