/*
 * A stat change runs as a chain of events. Set turns the target into a diff from the current
 * value, wraps it in a StatModification component and sends it through the modify, modified and
 * simple events, each continuing through a callback. ApplyDiff runs after the modify event: it
 * raises the increase or decrease handlers, stores the final value and reports the real change.
 * The last step hands the caller's callback an agent made from the source, then destroys the
 * modification. ModifiableFloatStat also changes its offset and multiplier through a shorter path
 * with a single event.
 */
using System;
using UnityEngine;

public abstract class Stat<T> : MonoBehaviour, IStat<T>
{
	private T m_value;

	public enum ChangeType
	{
		None,
		Increase,
		Decrease,
	}

	public delegate void DiffHandler(StatModification a_mod, T a_diff);

	protected Stat()
	{
	}

	public virtual bool Active
	{
		get { return true; }
	}

	public virtual string IconName
	{
		get { return string.Empty; }
	}

	public DiffHandler OnUpdated { get; set; }
	public DiffHandler OnIncreased { get; set; }
	public DiffHandler OnDecreased { get; set; }

	/// <summary>
	/// Init writes m_value directly, so a subclass's Value setter does not run for the first value.
	/// </summary>
	protected virtual T Value
	{
		get { return m_value; }
		set { m_value = value; }
	}

	protected abstract T GetDiff(T a_in);

	protected abstract ChangeType GetChangeType(T a_diff);

	protected abstract T GetFinalValue(T a_diff);

	protected abstract StatModification<T> CreateModification(T a_diff, IStatModSource a_source);

	/// <summary>
	/// Each Trigger hook has to call its callback with an agent whose Component is the
	/// modification. Otherwise the chain stops there and the modification component is never
	/// destroyed.
	/// </summary>
	protected abstract void TriggerModifyEvent(StatModification<T> a_mod, Action<NodeCanvas.Framework.Agent> a_callback);

	protected abstract void TriggerModifiedEvent(StatModification<T> a_mod, Action<NodeCanvas.Framework.Agent> a_callback);

	protected abstract void TriggerSimpleEvent(StatModification<T> a_mod, Action<NodeCanvas.Framework.Agent> a_callback);

	public virtual T Get()
	{
		return m_value;
	}

	public void Set(T a_value, Action<NodeCanvas.Framework.Agent> a_callback, IStatModSource a_source)
	{
		T diff = GetDiff(a_value);

		var mod = CreateModification(diff, a_source);

		// The next step gets the modification back from the agent's Component rather than from the
		// local variable.
		TriggerModifyEvent(mod, (m) =>
		{
			ApplyDiff(m.Component as StatModification<T>, a_callback);
		});
	}

	public void Set(T a_value)
	{
		Set(a_value, null, null);
	}

	public void Init(T a_value)
	{
		m_value = a_value;
	}

	protected void ApplyDiff(StatModification<T> a_mod, Action<NodeCanvas.Framework.Agent> a_callback)
	{
		var changeType = GetChangeType(a_mod.Diff);

		switch (changeType)
		{
			case ChangeType.Increase: OnIncrease(a_mod, a_mod.Diff); break;
			case ChangeType.Decrease: OnDecrease(a_mod, a_mod.Diff); break;
		}

		// finalDiff is measured before SetValue, against the unchanged value, so OnUpdated gets
		// the change that is really applied. If GetFinalValue returns the current value plus the
		// diff, finalDiff equals the diff.
		T value = GetFinalValue(a_mod.Diff);

		T finalDiff = GetDiff(value);

		SetValue(value);

		if (OnUpdated != null)
		{
			OnUpdated(a_mod, finalDiff);
		}

		TriggerModifiedEvent(a_mod, (a) =>
		{
			ContinueModification(a.Component as StatModification<T>, a_callback);
		});
	}

	private void ContinueModification(StatModification<T> a_mod, Action<NodeCanvas.Framework.Agent> a_callback)
	{
		TriggerSimpleEvent(a_mod, (c) =>
		{
			CompleteModification(c.Component as StatModification<T>, a_callback);
		});
	}

	private void CompleteModification(StatModification<T> a_mod, Action<NodeCanvas.Framework.Agent> a_callback)
	{
		if (a_callback != null)
		{
			a_callback(NodeCanvas.Framework.Agent.Make(a_mod.Source));
		}

		// Removes the modification component that CreateModification added to this GameObject.
		Destroy(a_mod);
	}

	protected virtual void SetValue(T a_value)
	{
		m_value = a_value;
	}

	protected virtual void OnIncrease(StatModification a_mod, T a_diff)
	{
		if (OnIncreased != null)
		{
			OnIncreased(a_mod, a_diff);
		}
	}

	protected virtual void OnDecrease(StatModification a_mod, T a_diff)
	{
		if (OnDecreased != null)
		{
			OnDecreased(a_mod, a_diff);
		}
	}
}

/// <summary>
/// The int view casts, truncating toward zero: a value of 2.9 reads as 2, and -2.9 reads as -2.
/// </summary>
public abstract class FloatStat : Stat<float>, IStat<int>
{
	protected FloatStat()
	{
	}

	protected override StatModification<float> CreateModification(float a_diff, IStatModSource a_source)
	{
		var mod = gameObject.AddComponent<FloatStatModification>();
		mod.Init(a_diff, a_source);
		return mod;
	}

	/// <summary>
	/// Diff against the current value: with Value 10, Set(7) gives -3, which GetChangeType reports
	/// as Decrease.
	/// </summary>
	protected override float GetDiff(float a_in)
	{
		return a_in - Value;
	}

	protected override ChangeType GetChangeType(float a_diff)
	{
		if (a_diff > 0)
		{
			return Stat<float>.ChangeType.Increase;
		}
		else if (a_diff < 0)
		{
			return Stat<float>.ChangeType.Decrease;
		}
		else
		{
			return Stat<float>.ChangeType.None;
		}
	}

	void IStat<int>.Set(int a_value, Action<NodeCanvas.Framework.Agent> a_callback, IStatModSource a_source)
	{
		Set((float)a_value, a_callback, a_source);
	}

	int IStat<int>.Get()
	{
		return (int)Get();
	}
}

public abstract class IntStat : Stat<int>, IStat<float>
{
	protected IntStat()
	{
	}

	protected override StatModification<int> CreateModification(int a_diff, IStatModSource a_source)
	{
		var mod = gameObject.AddComponent<IntStatModification>();
		mod.Init(a_diff, a_source);
		return mod;
	}

	protected override int GetDiff(int a_in)
	{
		return a_in - Value;
	}

	protected override ChangeType GetChangeType(int a_diff)
	{
		if (a_diff > 0)
		{
			return Stat<int>.ChangeType.Increase;
		}
		else if (a_diff < 0)
		{
			return Stat<int>.ChangeType.Decrease;
		}
		else
		{
			return Stat<int>.ChangeType.None;
		}
	}

	/// <summary>
	/// The float is truncated before setting, so 7.9 becomes 7.
	/// </summary>
	public void Set(float a_value, Action<NodeCanvas.Framework.Agent> a_callback, IStatModSource a_source)
	{
		base.Set((int)a_value, a_callback, a_source);
	}

	float IStat<float>.Get()
	{
		return Get();
	}
}

public abstract class ModifiableFloatStat : Stat<ModifiableFloat>, IModifiableFloatStat, IModifiableIntStat, IStat<float>, IStat<int>
{
	protected ModifiableFloatStat()
	{
	}

	protected virtual void OnChanged()
	{
	}

	protected override ModifiableFloat Value
	{
		get { return base.Value; }
		// Once a ModifiableFloat exists, the same object is kept and only its BaseValue is solved
		// for, as value divided by multiplier minus offset. With multiplier 2 and offset 3, a
		// target of 20 gives a base of 20 / 2 - 3 = 7. A zero multiplier uses 1 minus the offset.
		set
		{
			if (base.Value != null)
			{
				float newBaseValue = 1;
				float mult = GetMultiplier();

				if (mult != 0)
				{
					newBaseValue = (float)value / mult;
				}

				newBaseValue -= GetOffset();

				base.Value.BaseValue = newBaseValue;
				OnChanged();
			}
			else
			{
				base.Value = value;
			}
		}
	}

	public float BaseValue
	{
		get { return Value.BaseValue; }
	}

	/// <summary>
	/// Both values go through their float conversion, and the difference is wrapped back into a
	/// ModifiableFloat.
	/// </summary>
	protected override ModifiableFloat GetDiff(ModifiableFloat a_in)
	{
		return (ModifiableFloat)((float)a_in - (float)Value);
	}

	protected override ChangeType GetChangeType(ModifiableFloat a_diff)
	{
		if ((float)a_diff > 0)
		{
			return Stat<ModifiableFloat>.ChangeType.Increase;
		}
		else if ((float)a_diff < 0)
		{
			return Stat<ModifiableFloat>.ChangeType.Decrease;
		}
		else
		{
			return Stat<ModifiableFloat>.ChangeType.None;
		}
	}

	protected override StatModification<ModifiableFloat> CreateModification(ModifiableFloat a_diff, IStatModSource a_source)
	{
		var mod = gameObject.AddComponent<ModifiableFloatStatModification>();
		mod.Init(a_diff, a_source);
		return mod;
	}

	protected override void SetValue(ModifiableFloat a_value)
	{
		Value = a_value;
	}

	/// <summary>
	/// Runs after the single float event only, without the modified and simple events. OnUpdated
	/// gets the total value after AddOffset minus the total before it.
	/// </summary>
	private void ApplyOffsetDiff(StatModification<float> a_mod, Action<NodeCanvas.Framework.Agent> a_callback)
	{
		var changeType = GetChangeType((ModifiableFloat)a_mod.Diff);

		switch (changeType)
		{
			case Stat<ModifiableFloat>.ChangeType.Increase: OnIncrease(a_mod, (ModifiableFloat)a_mod.Diff); break;
			case Stat<ModifiableFloat>.ChangeType.Decrease: OnDecrease(a_mod, (ModifiableFloat)a_mod.Diff); break;
		}

		float prevValue = (float)Get();

		Value.AddOffset(a_mod.Diff);
		OnChanged();

		if (OnUpdated != null)
		{
			OnUpdated(a_mod, (ModifiableFloat)((float)Get() - prevValue));
		}

		if (a_callback != null)
		{
			a_callback(NodeCanvas.Framework.Agent.Make(a_mod.Source));
		}

		Destroy(a_mod);
	}

	private void ApplyMultiplierDiff(StatModification<float> a_mod, Action<NodeCanvas.Framework.Agent> a_callback)
	{
		// Here a zero diff counts as a decrease, whereas GetChangeType reports it as None.
		if (a_mod.Diff > 0)
		{
			OnIncrease(a_mod, (ModifiableFloat)a_mod.Diff);
		}
		else
		{
			OnDecrease(a_mod, (ModifiableFloat)a_mod.Diff);
		}

		float prevValue = (float)Get();

		Value.AddMultiplier(a_mod.Diff);
		OnChanged();

		if (OnUpdated != null)
		{
			OnUpdated(a_mod, (ModifiableFloat)((float)Get() - prevValue));
		}

		if (a_callback != null)
		{
			a_callback(NodeCanvas.Framework.Agent.Make(a_mod.Source));
		}

		Destroy(a_mod);
	}

	/// <summary>
	/// The modification holds the step from the current offset: offset 2 and SetOffset(5) give a
	/// Diff of 3, which AddOffset then applies.
	/// </summary>
	public void SetOffset(float a_value, Action<NodeCanvas.Framework.Agent> a_callback, IStatModSource a_source)
	{
		var mod = gameObject.AddComponent<FloatStatModification>();
		float diff = a_value - GetOffset();
		mod.Init(diff, a_source);

		TriggerFloatEvent(mod, (m) =>
		{
			ApplyOffsetDiff(m.Component as StatModification<float>, a_callback);
		});
	}

	public void SetMultiplier(float a_value, Action<NodeCanvas.Framework.Agent> a_callback, IStatModSource a_source)
	{
		var mod = gameObject.AddComponent<FloatStatModification>();
		float diff = a_value - GetMultiplier();
		mod.Init(diff, a_source);

		TriggerFloatEvent(mod, (m) =>
		{
			ApplyMultiplierDiff(m.Component as StatModification<float>, a_callback);
		});
	}

	protected abstract void TriggerFloatEvent(StatModification<float> a_mod, Action<NodeCanvas.Framework.Agent> a_callback);

	public override ModifiableFloat Get()
	{
		return Value;
	}

	public float GetOffset()
	{
		return Value.Offset;
	}

	public float GetMultiplier()
	{
		return Value.Multiplier;
	}

	/// <summary>
	/// The int overloads convert to float and forward; the IModifiableIntStat getters truncate on
	/// the way out.
	/// </summary>
	public void SetOffset(int a_value, Action<NodeCanvas.Framework.Agent> a_callback, IStatModSource a_source)
	{
		SetOffset((float)a_value, a_callback, a_source);
	}

	public void SetMultiplier(int a_value, Action<NodeCanvas.Framework.Agent> a_callback, IStatModSource a_source)
	{
		SetMultiplier((float)a_value, a_callback, a_source);
	}

	int IModifiableIntStat.GetOffset()
	{
		return (int)GetOffset();
	}

	int IModifiableIntStat.GetMultiplier()
	{
		return (int)GetMultiplier();
	}

	public void Set(float a_value, Action<NodeCanvas.Framework.Agent> a_callback, IStatModSource a_source)
	{
		base.Set((ModifiableFloat)a_value, a_callback, a_source);
	}

	float IStat<float>.Get()
	{
		return (float)Get();
	}

	public void Set(int a_value, Action<NodeCanvas.Framework.Agent> a_callback, IStatModSource a_source)
	{
		base.Set((ModifiableFloat)(float)a_value, a_callback, a_source);
	}

	/// <summary>
	/// Goes through float, so 4.7 reads as 4.
	/// </summary>
	int IStat<int>.Get()
	{
		return (int)(float)Get();
	}
}
