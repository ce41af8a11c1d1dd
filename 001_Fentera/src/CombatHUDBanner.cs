/*
 * Each frame, shows the banner sprite named at the player's current combat tier, or at index 0
 * when no player controller exists.
 */
using UnityEngine;

public class CombatHUDBanner : MonoBehaviour
{
    [SerializeField]
    private UISprite m_sprite;

    [SerializeField]
    private string[] m_spriteNames;

    private void Update()
    {
        int tier = 0;

        if (PlayerController.Instance)
        {
            tier = PlayerController.Instance.Combat.CurrentTier;
        }

        m_sprite.spriteName = m_spriteNames[tier];
    }
}
