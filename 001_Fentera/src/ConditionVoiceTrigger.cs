/*
 * Voice condition that passes when Voice's active trigger equals m_voiceTrigger, which is also
 * exposed read-only.
 */
using UnityEngine;

public class ConditionVoiceTrigger : Condition
{
    [SerializeField] private Voice.Trigger m_voiceTrigger;

    public Voice.Trigger VoiceTrigger
    {
        get { return m_voiceTrigger; }
    }

    public override bool Check()
    {
        return Voice.Instance.ActiveTrigger == m_voiceTrigger;
    }
}
