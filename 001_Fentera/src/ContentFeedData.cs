/*
 * Holds one content feed entry, either authored as an asset or built at runtime from an addon set
 * by DataFromAddonSet. ContentFeed reads its image, colours, title and state to fill the display
 * and choose a banner.
 */
using System;
using UnityEngine;
using Fentera;

[CreateAssetMenu(fileName = "ContentFeedData", menuName = "Fentera/ContentFeed" )]
public class ContentFeedData : ScriptableObject
{
    public enum ContentState
    {
        ComingSoon,
        Free,
        Available,
        Claimed
    }

    public enum ContentType
    {
        AddonSet,
        Generic
    }

    public ContentType Type;
    public ContentState State;
    
    public string ID;

    public StringLink Title;
    public StringLink Description;
    public StringLink ContentsDescription;
    public StringLink ShortDescription;
    public Texture Image;
    
    public Color PrimaryColour;
    public Color SecondaryColour;

    [HideInInspector]
    public StringLibrary Library;

    public void SetState( ContentState a_state )
    {
        State = a_state;
    }

    public static ContentFeedData DataFromAddonSet(AddonSet a_set)
    {
        var data = new ContentFeedData();
        data.Type = ContentType.AddonSet;
        // An unlocked set becomes Claimed, and a locked one becomes Free or Available by its addon
        // type, so ComingSoon never comes from here.
        if (a_set.IsUnlocked)
        {
            data.State = ContentState.Claimed;
        }
        else
        {
            data.State = a_set.AddonSetType == AddonSet.AddonType.Free ? ContentState.Free : ContentState.Available;
        }
        data.ID = a_set.Id;
        data.Image = AssetBundleManager.Instance.LoadAsset<Texture>(a_set.Image);
        data.Title = a_set.Title;
        data.Library = a_set.StringLibrary;
        data.PrimaryColour = a_set.PrimaryColour;
        data.SecondaryColour = a_set.SecondaryColour;
        return data;
    }
}
