/*
 * Holds one arc segment's outcome, width in degrees and offset. It shows the outcome by activating
 * one child object or a blank one. The values are set from outside through SetChanceType,
 * SetWidth, Offset and SetMaterials.
 */
using UnityEngine;

public class PendulumArc : MonoBehaviour {
    [SerializeField]
    private Transform m_hugeSuccess;
    [SerializeField]
    private Transform m_success;
    [SerializeField]
    private Transform m_hugeFailure;
    [SerializeField]
    private Transform m_blank;

    private float m_degrees;
    private ChanceType m_chanceType;
    private float m_offset;

    public float Width {
        get {
            return m_degrees;
        }
    }

    public ChanceType ChanceType {
        get {
            return m_chanceType;
        }
    }

    public float Offset {
        get {
            return m_offset;
        }
        set {
            m_offset = value;
        }
    }

    private void Awake() {
    }

    /// <summary>
    /// Hides the blank, then shows only the child for the new outcome. A value without a case, such
    /// as Failure, leaves the three children as they were.
    /// </summary>
    public void SetChanceType(ChanceType a_chanceType) {
        m_blank.gameObject.SetActive(false);

        m_chanceType = a_chanceType;

        switch (m_chanceType) {
            case ChanceType.HugeSuccess:
                m_hugeSuccess.gameObject.SetActive(true);
                m_success.gameObject.SetActive(false);
                m_hugeFailure.gameObject.SetActive(false);
                break;

            case ChanceType.Success:
                m_hugeSuccess.gameObject.SetActive(false);
                m_success.gameObject.SetActive(true);
                m_hugeFailure.gameObject.SetActive(false);
                break;

            case ChanceType.HugeFailure:
                m_hugeSuccess.gameObject.SetActive(false);
                m_success.gameObject.SetActive(false);
                m_hugeFailure.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Shows only the blank and hides every outcome child. ChanceType keeps its last value.
    /// </summary>
    public void SetBlank() {
        m_blank.gameObject.SetActive(true);
        m_hugeSuccess.gameObject.SetActive(false);
        m_success.gameObject.SetActive(false);
        m_hugeFailure.gameObject.SetActive(false);
    }

    public void SetWidth(float a_degrees) {
        m_degrees = a_degrees;
    }

    public void SetHighlight(bool a_highlight) {
    }

    /// <summary>
    /// Replaces material slot 1 on each outcome child.
    /// </summary>
    public void SetMaterials(Material a_hugeSuccess, Material a_success, Material a_hugeFailure) {
        SetMaterial(m_hugeSuccess, a_hugeSuccess, 1);
        SetMaterial(m_success, a_success, 1);
        SetMaterial(m_hugeFailure, a_hugeFailure, 1);
    }

    /// <summary>
    /// sharedMaterials returns an array, so the copy is edited and assigned back. A child without a
    /// MeshRenderer, or with too few slots, is skipped.
    /// </summary>
    private void SetMaterial(Transform a_arc, Material a_mat, int a_index) {
        MeshRenderer renderer = a_arc.GetComponent<MeshRenderer>();
        if (renderer == null || a_index >= renderer.sharedMaterials.Length) {
            return;
        }

        Material[] materials = renderer.sharedMaterials;
        materials[a_index] = a_mat;
        renderer.sharedMaterials = materials;
    }
}
