/*
 * Sets its GameObject's active state once, in Awake, from an optional Condition. Show activates
 * the object when the condition passes, and Hide activates it when the condition fails.
 */
using UnityEngine;

public class ToggleEncounterProp : MonoBehaviour {
    public enum Type {
        Show,
        Hide
    }

    [SerializeField]
    private Type m_type;
    [SerializeField]
    private Condition m_condition;

    public Type ToggleType { get { return m_type; } set { m_type = value; } }
    public Condition Condition { get { return m_condition; } set { m_condition = value; } }

    private void Awake() {
        // A missing condition counts as passing, so Show keeps the object active and Hide
        // deactivates it.
        bool show = m_condition == null || m_condition.Check();
        switch (m_type) {
            case Type.Show:
                gameObject.SetActive(show);
                break;
            case Type.Hide:
                gameObject.SetActive(!show);
                break;
        }
    }
}
