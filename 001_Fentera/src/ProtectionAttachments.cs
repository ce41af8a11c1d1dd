/*
 * Turns a 0 to 1 ratio into how many of a fixed list of attachments show as broken, and plays an
 * effect when an attachment raises OnFix or OnBreak. Start looks up a Controller among the parents
 * and the Model on this object, then subscribes both handlers to each attachment's events. The
 * handlers route through the controller's EffectSet using the attachment's own fix or break
 * effect. Effects for state changes can only play once Start has subscribed.
 */
using UnityEngine;

public class ProtectionAttachments : MonoBehaviour {
    [SerializeField]
    private AnimationCurve m_curve = AnimationCurve.Linear(0, 0, 1, 1);

    [SerializeField]
    private ProtectionAttachment[] m_attachments;
    [SerializeField]
    private bool m_useCurve;

    private Controller m_controller;
    private Model m_model;

    void Start() {
        Controller controller = ObjectUtils.GetParent<Controller>(transform);
        if (controller != null) {
            m_controller = controller;
        }
        m_model = GetComponent<Model>();

        foreach (ProtectionAttachment attachment in m_attachments) {
            attachment.OnFix += OnAttachmentFix;
            attachment.OnBreak += OnAttachmentBreak;
        }
    }

    public void UpdateAttachments(float a_ratio) {
        // a_ratio is the intact fraction, so p is the broken fraction; the optional curve reshapes
        // it and the clamp keeps breakCount within the array length.
        float p = 1.0f - a_ratio;
        if (m_useCurve) {
            p = Mathf.Clamp01(m_curve.Evaluate(p));
        }
        // Breaking fills from the front of the array: with 4 attachments and a_ratio 0.25 (no
        // curve), p is 0.75 and breakCount is 3, so indices 0 to 2 break and index 3 is set
        // unbroken.
        int breakCount = Mathf.RoundToInt(m_attachments.Length * p);
        for (int i = 0; i < breakCount; ++i) {
            m_attachments[i].SetState(ProtectionAttachment.State.Broken);
        }

        for (int i = breakCount; i < m_attachments.Length; ++i) {
            m_attachments[i].SetState(ProtectionAttachment.State.Unbroken);
        }
    }

    private void OnAttachmentFix(ProtectionAttachment a_attachment) {
        // Effects are skipped silently when no parent Controller, EffectSet or Model was found in
        // Start.
        if (m_controller != null && m_controller.EffectSet != null && m_model != null) {
            m_controller.EffectSet.Trigger(a_attachment.FixEffect, m_model, null, EffectController.EffectChannel.None);
        }
    }

    private void OnAttachmentBreak(ProtectionAttachment a_attachment) {
        if (m_controller != null && m_controller.EffectSet != null && m_model != null) {
            m_controller.EffectSet.Trigger(a_attachment.BreakEffect, m_model, null, EffectController.EffectChannel.None);
        }
    }
}
