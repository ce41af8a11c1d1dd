/*
 * Drives a map piece that sits on a MapLayoutSlot. Create instantiates it under a slot, either as
 * a new instance (new GUID plus spawn animation) or restored from saved data, and adds it to a
 * static registry that lookups by instance ID use. MoveTo switches the slot at once, then Update
 * first turns the piece and then hops it to the new slot. Apply runs the ActionTask, may topple
 * the model, fires two events in turn and destroys the spice if it is complete before calling
 * back. Save and Load persist the ID, instance ID, local rotation and any rarity that differs from
 * the default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fentera;
using Fentera.Data;
using NodeCanvas.Framework;
using ParadoxNotion.Serialization;
using ParadoxNotion;
using Action = System.Action;

public class Spice : MonoBehaviour, ITaskSystem, ICardProcessorOwner, ISerializationCallbackReceiver, ITaskHolder, IAsset
{
    public enum Animation
    {
        Idle,
        Spawn
    }

    public enum Direction
    {
        Up,
        Left,
        Down,
        Right
    }

    public enum StateType
    {
        Idle,
        Moving
    }

    public delegate void RarityDelgate(CardRarity a_rarity);
    public delegate void OnSpiceMoveHandler(Spice a_spice, MapLayoutSlot a_target);

    [SerializeField] private string m_id = null;
    [SerializeField, HideInInspector] private string m_assetGuid = null;

    [SerializeField] private ActionTask m_actionTask = null;
    [SerializeField, HideInInspector] private string m_actionTaskString;          // Serialized version of Action Task
    [SerializeField] private Blackboard _blackboard = null;

    [SerializeField] private bool m_repeatable = false;
    [SerializeField] private bool m_blocksPlayer = false;
    [SerializeField] private AnimatedProp m_prop = null;
    [SerializeField] private bool m_toppleOnComplete = false;
    [SerializeField] private bool m_assetVisible = false;

    [Header("Spice Movement")]
    [SerializeField] private float m_jumpHeight = 0.05f;
    [SerializeField] private float m_moveDuration = 0.5f;
    [SerializeField] private float m_faceDuration = 0.5f;
    [SerializeField] private AnimationCurve m_movementCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    [SerializeField] private AnimationCurve m_jumpCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));

    [SerializeField] private float m_toppleForce = 2f;
    [SerializeField] private float m_toppleDuration = 2f;

    [SerializeField] private CardRarity m_defaultRarity = CardRarity.Common;

    /// <summary>
    /// Registry of the spices made by Create, searched by GetSpiceInstanceByInstanceId. An instance
    /// is removed in OnDestroy.
    /// </summary>
    private static List<Spice> m_allSpiceInstances = new List<Spice>();
    private CardProcessor m_cardProcessor = new CardProcessor();

    private string m_instanceId = null;

    private static string[] m_animationNames = null;
    /// <summary>
    /// Names are cached once and indexed by the Animation value, so Idle is 0 and Spawn is 1.
    /// </summary>
    public static string[] AnimationNames
    {
        get
        {
            if (m_animationNames == null || m_animationNames.Length == 0)
                m_animationNames = Enum.GetNames(typeof(Animation));

            return m_animationNames;
        }
    }

    public string Id { get { return m_id; } set { m_id = value; } }
    public string InstanceId { get { return m_instanceId; } }
    public ActionTask ActionTask { get { return m_actionTask; } set { m_actionTask = value; } }
    public OnSpiceMoveHandler OnSpiceMoved { get; set; }

    // description (asset)
    public bool Repeatable { get { return m_repeatable; } }
    public bool BlocksPlayer { get { return m_blocksPlayer; } }
    public AnimatedProp Prop { get { return m_prop; } }

    // state
    public bool Complete { get { return m_complete; } set { m_complete = value; } }

    // cached
    private float m_timeStarted = 0f;
    /// <summary>
    /// The nullable timers mark the movement phases. A set face time means the piece is still
    /// turning, a set move time means it is still travelling, and both null ends the move.
    /// </summary>
    private float? m_faceTime = null;
    private Quaternion m_faceFrom;
    private Quaternion m_faceTo;
    private Vector3 m_moveFrom;
    private Vector3 m_moveTo;
    private float? m_moveTime = null;
    private float m_currentMoveDuration = 0f;
    private float m_currentFaceDuration = 0f;
    private MapLayoutSlot m_moveTarget = null;
    private StateType m_state = StateType.Idle;
    private float m_toppleTimer = 0f;
    private bool m_complete = false;
    private MapLayoutSlot m_slot = null;
    private CardRarity m_rarity;
    public MapLayoutSlot Slot { get { return m_slot; } }
    public CardRarity Rarity { get { return m_rarity; } }

    public static Spice GetSpiceInstanceByInstanceId(string a_spiceInstanceId)
    {
        for (int i = 0; i < m_allSpiceInstances.Count; i++)
        {
            Spice spice = m_allSpiceInstances[i];
            if (spice.InstanceId == a_spiceInstanceId)
                return spice;
        }

        return null;
    }

    private void OnEnable()
    {
        // Gives the action task and its nested tasks this spice as their owner system each time
        // the component is enabled.
        SendTaskOwnerDefaults();
    }

    private void Awake()
    {
        // Sets the default rarity here so that Load, which runs from Create after instantiation,
        // can override it.
        m_rarity = m_defaultRarity;
    }

    void Start()
    {
        // Stops the effect named after the enum's default value and starts the one for the current
        // rarity, which may already have been set by Load.
        UpdateRarityEffects(default(CardRarity));
    }

    void Update()
    {
        // The card processor is ticked every frame, whether or not the spice is moving.
        m_cardProcessor.Update();

        if (m_state == StateType.Moving)
        {
            if (m_faceTime != null)
                UpdateMoveRotation();
            else if (m_moveTime != null)
                UpdateMovePosition();
            else
                OnMoveComplete();
        }
    }

    void OnDestroy()
    {
        m_allSpiceInstances.Remove(this);
    }

    public SpiceData Save()
    {
        SpiceData data = new SpiceData();
        data.Id = this.Id;
        data.InstanceId = this.InstanceId;
        data.LocalRotX = this.transform.localRotation.x;
        data.LocalRotY = this.transform.localRotation.y;
        data.LocalRotZ = this.transform.localRotation.z;
        data.LocalRotW = this.transform.localRotation.w;

        if (m_rarity != m_defaultRarity)
            data.OverrideRarity = (int)m_rarity;

        return data;
    }

    void Load(SpiceData a_spiceData)
    {
        Quaternion rotation = new Quaternion(a_spiceData.LocalRotX, a_spiceData.LocalRotY, a_spiceData.LocalRotZ, a_spiceData.LocalRotW);

        m_instanceId = a_spiceData.InstanceId;

        if (a_spiceData.OverrideRarity > 0)
            SetRarity((CardRarity)a_spiceData.OverrideRarity);

        this.transform.localRotation = rotation;
    }

    public static Spice Create(Spice a_prefab, MapLayoutSlot a_slot, SpiceData a_data = null)
    {
        Spice spice = GameObject.Instantiate(a_prefab);
        // The spice is reset under the slot before the slot positions it. Its world position is
        // then taken from GetSpiceWorldPosition.
        spice.transform.parent = a_slot.transform;
        spice.transform.localPosition = Vector3.zero;
        spice.transform.localRotation = Quaternion.identity;
        spice.transform.localScale = Vector3.one;

        if (a_data == null)
        {
            // With no saved data this is a fresh spice: it gets a new GUID and plays its spawn
            // animation and effect. Otherwise the saved state is restored.
            spice.m_instanceId = System.Guid.NewGuid().ToString();
            spice.TriggerAnimation(Animation.Spawn);

            // trigger effect
            spice.Prop.TriggerEffect("spice_spawn");
        }
        else
        {
            spice.Load(a_data);
        }

        a_slot.AddSpice(spice);
        a_slot.AttachSpice(spice);

        spice.transform.position = a_slot.GetSpiceWorldPosition(spice);
        spice.m_slot = a_slot;

        m_allSpiceInstances.Add(spice);

        return spice;
    }

    /// <summary>
    /// Maps a direction to a rotation about the Y axis. Up is identity, Left is -90 degrees, Down
    /// is 180 and Right is 90. Any other value gives identity.
    /// </summary>
    public static Quaternion GetRotation(Direction a_rotation)
    {
        switch (a_rotation)
        {
            case Direction.Up:
                return Quaternion.identity;
            case Direction.Left:
                return Quaternion.Euler(0f, -90f, 0f);
            case Direction.Down:
                return Quaternion.Euler(0f, 180f, 0f);
            case Direction.Right:
                return Quaternion.Euler(0f, 90f, 0f);
            default:
                return Quaternion.identity;
        }
    }

    public void MoveTo(MapLayoutSlot a_target, Quaternion a_faceDirection)
    {
        // move from current slot to destination
        m_slot.RemoveSpice(this);
        m_slot = a_target;
        m_slot.AddSpice(this);
        m_moveTarget = a_target;

        // Compares the current rotation against the new facing.
        if (this.transform.localRotation != a_faceDirection)
        {
            m_faceTime = Game.RealTime;
            m_faceFrom = this.transform.localRotation;
            m_faceTo = a_faceDirection;
            m_currentFaceDuration = (m_faceFrom != m_faceTo) ? m_faceDuration : 0f;
        }
        else
        {
            m_currentFaceDuration = 0f;
        }

        // This start time is replaced when the turn ends in UpdateMoveRotation, so the travel is
        // timed from the end of the turn.
        m_moveTime = Game.RealTime;
        m_moveFrom = this.transform.position;
        m_moveTo = m_slot.GetSpiceWorldPosition(this);

        float distance = Vector3.Distance(m_moveTo, m_moveFrom);
        // Targets within 0.01 units get a zero duration, so the first position update snaps the
        // piece into place.
        m_currentMoveDuration = distance > 0.01f ? m_moveDuration : 0f;

        m_state = StateType.Moving;

        Prop.TriggerEffect("spice_move_start");
    }

    private void UpdateMovePosition()
    {
        float lerp = 1f;
        if (m_currentMoveDuration > 0f)
        {
            // Progress runs from 0 to 1 over the move duration. The movement curve eases the path,
            // and the jump curve adds height on top. For example, with the defaults at 0.25 s the
            // progress is 0.5, the jump curve gives 1, and the piece is raised 0.05.
            lerp = (Game.RealTime - m_moveTime.Value) / m_currentMoveDuration;

            transform.position = Vector3.Lerp(m_moveFrom, m_moveTo, m_movementCurve.Evaluate(lerp));
            transform.position += Vector3.up * m_jumpHeight * m_jumpCurve.Evaluate(lerp);
        }

        if (lerp >= 1f)
        {
            // Snapping to the exact target removes any overshoot. Clearing the timer lets the next
            // Update complete the move.
            transform.position = m_moveTo;
            m_moveTime = null;
        }
    }

    private void UpdateMoveRotation()
    {
        // Slerp clamps its progress to 1. Once the turn is done the travel timer restarts, which
        // starts the position phase.
        float lerp = (Game.RealTime - m_faceTime.Value) / m_currentFaceDuration;
        this.transform.localRotation = Quaternion.Slerp(m_faceFrom, m_faceTo, lerp);

        if (lerp >= 1f)
        {
            m_faceTime = null;
            m_moveTime = Game.RealTime;
        }
    }

    private void OnMoveComplete()
    {
        m_state = StateType.Idle;

        Prop.TriggerEffect("spice_move_complete");

        // The target is attached and the listener notified only when a handler is set. Otherwise
        // m_moveTarget stays assigned.
        if (OnSpiceMoved != null && m_moveTarget != null)
        {
            // notify event
            m_moveTarget.AttachSpice(this);
            OnSpiceMoved.Invoke(this, m_moveTarget);
            m_moveTarget = null;
        }
    }

    public void Apply(Action a_callback)
    {
		if (DebugMenu_Cheats.SkipSpices)
		{
			Complete = true; // should be done regardless of repeatable, otherwise spices with Repeatable == false won't be completed when cheats are on
			OnApplyComplete(true, a_callback);
		}
		else
		{
			// A non-repeatable spice is marked complete before its action runs, so the later steps
			// already see it as complete.
			if (Repeatable == false)
			{
				Complete = true;
			}

			// Feeds elapsedTime, which the task system reads while the action runs.
			m_timeStarted = Time.time;

			m_actionTask.ExecuteAction(this.agent, this.blackboard, this.nestedBlackboards, (s) => { OnApplyComplete(s, a_callback); });
		}
    }

    private void OnApplyComplete(bool a_success, Action a_callback)
    {
        // Toppling only happens for spices that finished with toppling enabled, and it pushes them
        // away from the player counter. Otherwise the event chain starts right away.
        if (Complete && m_toppleOnComplete)
        {
            Topple(Map.Instance.PlayerCounter.transform, a_callback);
        }
        else
        {
            EndApply(a_callback);
        }
    }

    public void Topple(Transform a_from, Action a_callback)
    {
        // The model's rigidbody is made non-kinematic so that physics can move it.
        Rigidbody rb = Prop.Model.GetComponent<Rigidbody>();
        rb.isKinematic = false;

        // figure out force point and direction
        Vector3 forcePoint = rb.transform.position;
        Transform explodeNode = Prop.Model.FindAttachNode("force");
        if (explodeNode != null)
            forcePoint = explodeNode.position;

        // The push is horizontal and points away from a_from. For example, a spice at (2,0,0)
        // pushed from (0,1,0) gets direction (1,0,0), which the default force of 2 makes an
        // impulse of (2,0,0).
        Vector3 forceDirection = rb.transform.position - a_from.position;
        forceDirection.y = 0f;
        forceDirection.Normalize();

        Vector3 force = forceDirection * m_toppleForce;

        // toppling force
        rb.AddForceAtPosition(force, forcePoint, ForceMode.Impulse);

        StartCoroutine(WaitForTopple(a_callback));
    }

    IEnumerator WaitForTopple(Action a_callback)
    {
        // WaitForSeconds uses scaled time, so the topple wait follows Time.timeScale.
        yield return new WaitForSeconds(m_toppleDuration);

        EndApply(a_callback);
    }

    private void EndApply(Action a_callback)
    {
        // Each event step is started from the previous event's callback. The card event therefore
        // comes before the simple event, and both come before completion.
        EventManager.Trigger<CardEventOnSpiceApplied>(Agent.Make(this), 
			(Agent a) =>
			{
				EndApply_SimpleEvent(a_callback);
			});
    }

    private void EndApply_SimpleEvent(Action a_callback)
    {
        EventManager.Trigger<SimpleEventOnSpiceApplied>(Agent.Make(this), 
			(Agent a) =>
			{
				EndApply_Complete(a_callback);
			});
    }

    private void EndApply_Complete(Action a_callback)
    {
		// GameObject.Destroy takes effect at the end of the frame, so the callback below still
		// runs while this object exists.
		if (Complete)
		{
			// trigger prop effect
			Destroy("spice_complete");
		}

		if (a_callback != null)
		{
			a_callback();
		}
    }

    public void Destroy(string a_effect = "spice_destroyed")
    {
        // The spice leaves its slot before the effect plays and the object is destroyed. OnDestroy
        // then removes it from the registry.
        m_slot.RemoveSpice(this);

        if (string.IsNullOrEmpty(a_effect) == false)
            Prop.TriggerEffect(a_effect);

        GameObject.Destroy(this.gameObject);
    }

    public void InitBB()
    {
        // Reuses a Blackboard already on this GameObject and adds one only when none is found.
        blackboard = this.gameObject.GetComponent<Blackboard>();
        if (blackboard == null)
        {
            blackboard = this.gameObject.AddComponent<Blackboard>();
        }
    }

    public void TriggerAnimation(Animation a_animation)
    {
        string animationName = AnimationNames[(int)a_animation];
        Prop.PlayAnimation(animationName);
    }

    public void SetRarity(CardRarity a_rarity)
    {
        // Effects change only when the rarity actually changes.
        if (m_rarity != a_rarity)
        {
            CardRarity lastRarity = m_rarity;
            m_rarity = a_rarity;

            UpdateRarityEffects(lastRarity);
        }
    }

    private void UpdateRarityEffects(CardRarity a_lastRarity)
    {
        // Effect names are the lower-case rarity name plus a suffix, so Common gives "common_stop"
        // and "common_start".
        Prop.TriggerEffect(a_lastRarity.ToString().ToLower() + "_stop");
        Prop.TriggerEffect(m_rarity.ToString().ToLower() + "_start");
    }

    #region ISerializationCallbackReceiver Implementation

    public void OnBeforeSerialize()
    {
    }


    public void OnAfterDeserialize()
    {
        // With no JSON string, the serialized ActionTask reference is kept.
        if (string.IsNullOrEmpty(m_actionTaskString))
            return;

        // When JSONSerializer runtime optimisations are on and the instance ID is positive, the
        // current m_actionTask is kept unchanged.
        if (JSONSerializer.RuntimeOptimisations && GetInstanceID() > 0)
            return;

        m_actionTask = JSONSerializer.Deserialize<ActionTask>(m_actionTaskString);
    }

    #endregion

    #region ITaskSystem Implementation

    public Agent agent
    {
        // A new Agent wrapper is made on every access.
        get { return Agent.Make(this); }
    }

    public IBlackboard blackboard
    {
        get { return _blackboard; }
        set
        {
            if (!object.ReferenceEquals(_blackboard, value))
            {
                // The cast means only a Blackboard component can be assigned; any other
                // IBlackboard throws InvalidCastException.
                _blackboard = (Blackboard)value;
            }
        }
    }

    public List<IBlackboard> nestedBlackboards
    {
        get { return null; }
    }

    public float elapsedTime
    {
        // Measured from the last call to Apply that started an action.
        get { return Time.time - m_timeStarted; }
    }

    public UnityEngine.Object baseObject
    {
        get { return this; }
    }

    public void SendTaskOwnerDefaults()
    {
        foreach (Task activeTask in Tasks)
        {
            activeTask.SetOwnerSystem(this);
        }
    }

    public void SendEvent(EventData eventData)
    {
        if (eventData != null && !agent.IsNull)
        { 
            // Passes the event to the agent's GameObject by message, with no error when nothing
            // receives OnCustomEvent.
            agent.gameObject.SendMessage( "OnCustomEvent", eventData, SendMessageOptions.DontRequireReceiver );
        }
    }

    public void Show()
    {
        Prop.Model.gameObject.SetActive(true);
    }

    public void Hide()
    {
        Prop.Model.gameObject.SetActive(false);
    }

    #endregion

    #region ICardProcessorOwner Implementation

    public CardProcessor CardProcessor
    {
        get { return m_cardProcessor; }
    }

    #endregion

    #region ITaskHolder Implementation

    /// <summary>
    /// Yields the root action task followed by the tasks Task.GetTasks finds in it, and nothing
    /// when there is no action task.
    /// </summary>
    public IEnumerable<Task> Tasks
    {
        get
        {
            if (m_actionTask != null)
            {
                yield return m_actionTask;

                foreach (Task task in Task.GetTasks(m_actionTask))
                {
                    yield return task;
                }
            }
            else
            {
                yield break;
            }
        }
    }

    #endregion

    #region IAsset Implementation

    public string AssetId { get { return m_id; } }
    public string AssetGuid { get { return m_assetGuid; } }

    #endregion
}
