using UnityEngine;

/// <summary>
/// Contains reference to dice roller and high-level dice functionality of the dice game.
/// </summary>
public class DiceGame : MonoBehaviour {
    /// <summary>
    /// Dice roller
    /// </summary>
    [SerializeField]
    private DiceRoller m_diceRoller;

    /// <summary>
    /// Colliders on sides of dice board to detect when dice falls off
    /// </summary>
    [SerializeField]
    private Collider[] m_sideColliders;

    /// <summary>
    /// Dice roller
    /// </summary>
    public DiceRoller DiceRoller { get { return m_diceRoller; } }

    /// <summary>
    /// Side colliders start disabled, so dice are only caught at the board edges after
    /// EnableSideColliders is called.
    /// </summary>
    private void Start() {
        // Disable colliders by default
        DisableSideColliders();
    }

    /// <summary>
    /// Enable side colliders
    /// </summary>
    public void EnableSideColliders() {
        // Enable side colliders
        for (int i = 0; i < m_sideColliders.Length; i++) {
            // Every entry in the array must be assigned, because a null entry would throw here.
            m_sideColliders[i].enabled = true;
        }
    }

    /// <summary>
    /// Disable side colliders
    /// </summary>
    public void DisableSideColliders() {
        // Disable side colliders
        for (int i = 0; i < m_sideColliders.Length; i++) {
            // The same rule holds when disabling: each array entry must be a valid collider.
            m_sideColliders[i].enabled = false;
        }
    }
}
