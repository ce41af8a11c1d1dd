/*
 * Shows the player's combo count as three stacked labels. When the count changes, the older texts
 * shift down one label and the new count appears in label 0 with a scale pop. The older labels
 * tween back into the resting positions and scales captured in Start. Update also reads any combo
 * objective in the current encounter and shows its required count as "/N". With no combo, only a
 * "0" remains, and only when a target exists.
 */
using System.Linq;

using UnityEngine;

public class CombatHUDCombo : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private UILabel m_label0;

    [UnityEngine.SerializeField]
    private UILabel m_label1;

    [UnityEngine.SerializeField]
    private UILabel m_label2;

    [UnityEngine.SerializeField]
    private UILabel m_requiredComboLabel;
    
    /// <summary>
    /// Resting local position and scale of one label.
    /// </summary>
    public struct LocalTransform
    {
        public Vector3 Position;
        public Vector3 Scale;
    }

    /// <summary>
    /// The three tweens are always created together, so checking the first one is enough before
    /// destroying them.
    /// </summary>
    private GoTween m_tween0 = null;
    private GoTween m_tween1 = null;
    private GoTween m_tween2 = null;

    private LocalTransform m_local0 = new LocalTransform();
    private LocalTransform m_local1 = new LocalTransform();
    private LocalTransform m_local2 = new LocalTransform();

    private int m_combo = 0;
    /// <summary>
    /// Starts at -1 so the first Update inside an encounter always refreshes the required label.
    /// </summary>
    private int m_requiredCombo = -1;

    private void Start()
    {
        Transform t0 = m_label0.transform;
        Transform t1 = m_label1.transform;
        Transform t2 = m_label2.transform;

        m_local0 = new LocalTransform() { Position = t0.localPosition, Scale = t0.localScale };
        m_local1 = new LocalTransform() { Position = t1.localPosition, Scale = t1.localScale };
        m_local2 = new LocalTransform() { Position = t2.localPosition, Scale = t2.localScale };
    }

    private void Update()
    {
        int requiredCombo = 0;

        CombatEncounter combatEncounter = CombatEncounter.Instance;
        if (combatEncounter != null)
        {
            // Uses the first combo objective; without one the required count is 0 and the label is
            // hidden.
            CombatObjective combatObjective = combatEncounter.Objectives.FirstOrDefault(o => o is CombatObjectiveCombo);
            if (combatObjective != null)
            {
                requiredCombo = ((combatObjective as CombatObjectiveCombo).RequiredCombo);
            }

            if (m_requiredCombo != requiredCombo)
            {
                m_requiredCombo = requiredCombo;
                if (m_requiredCombo > 0)
                {
                    m_requiredComboLabel.enabled = true; 
                    m_requiredComboLabel.text = "/" + requiredCombo;
                }
                else
                {
                    m_requiredComboLabel.enabled = false;
                    m_requiredComboLabel.text = string.Empty;
                }
            }
        }

        // Re-enable.
        if (PlayerController.Instance && PlayerController.Instance.Combat.ComboCounter > 0)
        {
            // Tweens restart only when the count changes, not every frame the combo is held.
            if (PlayerController.Instance.Combat.ComboCounter != m_combo)
            {
                m_combo = PlayerController.Instance.Combat.ComboCounter;

                // Reset.
                if (m_tween0 != null)
                {
                    m_tween0.destroy();
                    m_tween1.destroy();
                    m_tween2.destroy();
                }

                m_label0.enabled = true;
                m_label1.enabled = true;
                m_label2.enabled = true;

                // Texts move down one slot; the oldest text in label 2 is dropped.
                m_label2.text = m_label1.text;
                m_label1.text = m_label0.text;
                m_label0.text = m_combo.ToString();

                Transform t0 = m_label0.transform;
                Transform t1 = m_label1.transform;
                Transform t2 = m_label2.transform;

                var p0 = m_local0.Position;
                var p1 = m_local1.Position;
                var p2 = m_local2.Position;
                
                var s0 = m_local0.Scale;
                var s1 = m_local1.Scale;
                var s2 = m_local2.Scale;

                // Label 1 starts at label 0's resting spot and scale, and label 2 at label 1's.
                // Each then tweens to its own resting spot in 0.2 s, so the older counts appear to
                // slide down.
                t1.localPosition = p0;
                t2.localPosition = p1;

                // The new count starts at scale 2 and grows to 3 over 0.5 s.
                t0.localScale = new Vector3(2f, 2f, 2f);
                t1.localScale = s0;
                t2.localScale = s1;

                m_tween0 = Go.to(t0, 0.5f, new GoTweenConfig().scale(3.0f).setEaseType(GoEaseType.BackIn));
                m_tween1 = Go.to(t1, 0.2f, new GoTweenConfig().localPosition(p1).scale(s1).setEaseType(GoEaseType.QuintInOut));
                m_tween2 = Go.to(t2, 0.2f, new GoTweenConfig().localPosition(p2).scale(s2).setEaseType(GoEaseType.QuintInOut));
            }
        }
        else
        {
            // Reached when there is no player or the combo is 0; the combo is cleared so the next
            // non-zero count animates.
            if (m_requiredCombo > 0)
            {
                m_label0.enabled = true;
                m_label0.text = "0";
            }
            else
            {
                m_label0.enabled = false;
                m_label0.text = string.Empty;
            }

            m_label1.enabled = false;
            m_label2.enabled = false;

            m_label1.text = string.Empty;
            m_label2.text = string.Empty;

            m_combo = 0;
        }
    }
}
