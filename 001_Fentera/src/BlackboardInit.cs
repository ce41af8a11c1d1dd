/*
 * Holds a list of entries, each pairing a blackboard-bound parameter with candidate values, and
 * copies a randomly picked candidate into each parameter when Apply is called. Awake passes the
 * component and the blackboard on the same GameObject to BBParameter.SetBBFields. After
 * deserialization the list is rebuilt from the JSON string field when that string is non-empty,
 * except when runtime optimisations are on and the instance id is positive.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Serialization;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Component to initialise a BB's variables on wake up and at runtime.
/// </summary>
public class BlackboardInit : MonoBehaviour, ISerializationCallbackReceiver
{
    [System.Serializable]
    public class BBParameterInit
    {
        public BBParameter<object> Parameter;
        public List<BBParameter>   Values;

        public BBParameterInit ()
        {
            Values = new List<BBParameter>();
        }
    }

    //---

    [SerializeField]
    [HideInInspector]
    private string m_bbParametersString;
    [SerializeField]
    [IncludeParseVariables]
    private List<BBParameterInit> m_bbParameters = new List<BBParameterInit>();

    //---

    public List<BBParameterInit> BBParameters { get { return m_bbParameters; } }
    /// <summary>
    /// Looked up with GetComponent on every access, so the blackboard has to sit on this same
    /// GameObject.
    /// </summary>
    public IBlackboard Blackboard { get { return GetComponent<IBlackboard>(); } }

    //---

    private void Awake ()
    {
        UpdateBBFields();
    }

    //---

    public void UpdateBBFields ()
    {
        BBParameter.SetBBFields(this, Blackboard);
    }

    public void Apply ()
    {
        for(int i = 0; i < m_bbParameters.Count; i++)
        {
            var param = m_bbParameters[i];

            // Entries with no parameter, no reference type or no candidates are skipped and keep
            // their current value.
            if(param.Parameter != null &&
                param.Parameter.refType != null &&
                param.Values.Count > 0)
            {
                // The integer overload of Random.Range excludes its upper bound, so with 3 values
                // the index is 0, 1 or 2.
                var value = param.Values[Random.Range(0, param.Values.Count)];
                param.Parameter.value = value.value;
            }
        }
    }

    //---

    public void OnBeforeSerialize ()
    {
    }

    public void OnAfterDeserialize ()
    {
        // With runtime optimisations on and a positive instance id, the list Unity deserialized is
        // kept as it is.
        if(JSONSerializer.RuntimeOptimisations && GetInstanceID() > 0)
        {
            return;
        }

        // A null or empty string also leaves the serialized list untouched.
        if(!string.IsNullOrEmpty(m_bbParametersString))
        {
            m_bbParameters = JSONSerializer.Deserialize<List<BBParameterInit>>(m_bbParametersString);
        }
    }
}
