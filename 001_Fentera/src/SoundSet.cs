/*
 * Picks audio clips from a serialized list by one of several rules: uniformly at random, at random
 * without repeats until the list is used up, or in order. A shuffle pool and a running index keep
 * state between calls to SelectClip. CanLoop, IsCombatMusic and Once report the rule so callers
 * can decide how to play the clip, and combat tier sets are never picked from here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundSet : MonoBehaviour
{
    public enum ClipSelection
    {
        Random,             // ... will select a clip at random
        RandomExhaustive,   // ... will select in random pseudo-order without repetition until all are played
        Sequential,         // ... will select in a given order
        CombatTier,         // designed for music. Will loop.
        Once                // ... will select the next clip, like Sequential, but will not loop.
    }

    [SerializeField] private ClipSelection m_clipSelection = ClipSelection.Random;
    [SerializeField] private AudioClip[] m_clips = null;

    private List<AudioClip> m_randomExhaustiveClips = null;
    private int m_sequentialClipIndex = 0;

    public AudioClip[] Clips
    {
        get { return m_clips; }
        set { m_clips = value; }
    }

    public bool IsCombatMusic
    {
        get { return (m_clipSelection == ClipSelection.CombatTier); }
    }

    public bool CanLoop
    {
        get
        {
            switch (m_clipSelection)
            {
                case ClipSelection.Random:
                case ClipSelection.RandomExhaustive:
                case ClipSelection.Sequential:
                    // Under these rules a clip may loop only when it is the only one in the set.
                    return (m_clips.Length == 1);
                case ClipSelection.CombatTier:
                    return true;
                case ClipSelection.Once:
                    return false;
                default:
                    throw new NotSupportedException();
            }
        }
    }

    public bool Once
    {
        get { return (m_clipSelection == ClipSelection.Once); }
    }

    public void Init()
    {
        // Resets only the position shared by Sequential and Once; the shuffle pool is left as it
        // is.
        m_sequentialClipIndex = 0;
    }

    public AudioClip SelectClip()
    {
        // An empty list returns null for every rule, before CombatTier can throw.
        if (m_clips.Length == 0)
            return null;
        
        switch (m_clipSelection)
        {
            case ClipSelection.Random:
                return SelectRandomClip();
            case ClipSelection.RandomExhaustive:
                return SelectRandomExhaustiveClip();
            case ClipSelection.Sequential:
                return SelectSequentialClip();
            case ClipSelection.Once:
                return SelectSequentialClip();
            case ClipSelection.CombatTier:
                // Combat tier sets can't be picked from, so callers get an
                // InvalidOperationException.
                throw new InvalidOperationException();
            default:
                throw new NotSupportedException();
        }
    }

    private AudioClip SelectRandomClip()
    {
        // The integer overload of Range excludes its upper bound, so the index runs from 0 to
        // Length minus 1.
        return m_clips[UnityEngine.Random.Range(0, m_clips.Length)];
    }

    /// <summary>
    /// The pool is refilled with every clip once it is empty, and each draw removes the clip it
    /// returns. With three clips, each run of three calls therefore returns all three clips in
    /// random order.
    /// </summary>
    private AudioClip SelectRandomExhaustiveClip()
    {
        if (m_randomExhaustiveClips == null)
            m_randomExhaustiveClips = new List<AudioClip>();

        if (m_randomExhaustiveClips.Count == 0)
            m_randomExhaustiveClips.AddRange(m_clips);

        int index = UnityEngine.Random.Range(0, m_randomExhaustiveClips.Count);
        AudioClip clip = m_randomExhaustiveClips[index];

        m_randomExhaustiveClips.RemoveAt(index);
        return clip;
    }


    private AudioClip SelectSequentialClip()
    {
        // The post-increment returns the current clip and then advances, wrapping to 0 at the end.
        // Three clips give indices 0, 1, 2, 0 and so on; Once shares this index.
        AudioClip clip = m_clips[m_sequentialClipIndex++];
        if (m_sequentialClipIndex >= m_clips.Length)
            m_sequentialClipIndex = 0;

        return clip;
    }
}
