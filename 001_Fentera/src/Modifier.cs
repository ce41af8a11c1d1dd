using System;
using UnityEngine;

/// <summary>
/// The effect a modifier or utility card puts on the player while it is equipped; an instance is
/// made from the card's prefab and knows the card that owns it.
/// </summary>
public class Modifier : MonoBehaviour
{
    /// <summary>
    /// A card with the modifier prefab it brings; the prefab is loaded on first use.
    /// </summary>
    [Serializable]
    public class Data<T> where T : Card
    {
        public ModifierRef Prefab;
        public T Card;

        [NonSerialized]
        private Modifier m_loaded;

        public Modifier Load()
        {
            if (m_loaded == null && Prefab != null)
            {
                m_loaded = Prefab.ResolveModifierPrefab();
            }

            return m_loaded;
        }
    }

    public IModifierOwner Owner { get; set; }
}
