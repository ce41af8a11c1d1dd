/*
 * Removes the spice resolved from m_spicePrefab from map layout slots: from every slot, or only
 * from slots in the column and/or row given by m_position's x and y when the matching check flag
 * is set. The info text describes that filter. Validate rejects a spice prefab that has
 * EffectController components anywhere in its hierarchy, and GetTaskHolders exposes the resolved
 * prefab as a task holder. The action ends successfully in the same frame.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Remove Spice (LEGACY)")]
[Category("Map")]
public class RemoveSpiceTask : ActionTask, ITaskHolderProxy 
{
    // VARIABLES: -------------------------------------------------------------------

	[SerializeField][HideInInspector]public BBParameter<Vector2> m_position = default(BBParameter<Vector2>);
	[SerializeField][HideInInspector]public bool m_checkPositionX = false;
	[SerializeField][HideInInspector]public bool m_checkPositionY = false;
	[SerializeField][HideInInspector]public SpiceLink m_spicePrefab = new SpiceLink();

	// OVERRIDES: ------------------------------------------------------------------

	protected override string info
	{
		get
		{
            Spice removeSpice = m_spicePrefab.Resolve();

			string text = "Remove all spice";
            text += "\n" + (removeSpice != null ? removeSpice.ToString() : "*SELECT SPICE*");

    		// With both flags set, the whole vector is shown. With one flag, only x or only y is
    		// shown, either as the blackboard variable name with .X or .Y, or as the literal
    		// component.
    		if (m_checkPositionX && m_checkPositionY)
    		{
				text += "\n<b>in position </b>" + ((m_position.isNone) ? "<b>*SELECT VECTOR2*</b>" : m_position.ToString());
			}
			else if (m_checkPositionX)
			{
				text += "\n<b>in column </b>";
				if (m_position.isNone)
				{
					text += "<b>*SELECT VECTOR2*</b>";
				}
				else if (m_position.useBlackboard)
				{
					text += m_position.ToString() + "<b>.X</b>";
				}
				else
				{
					text += "<b>" + m_position.value.x + "</b>";
				}
			}
			else if (m_checkPositionY)
			{
				text += "\n<b>in row </b>";
				if (m_position.isNone)
				{
					text += "<b>*SELECT VECTOR2*</b>";
				}
				else if (m_position.useBlackboard)
				{
                    text += m_position.ToString() + "<b>.Y</b>";
                }
				else
				{
                    text += "<b>" + m_position.value.y + "</b>";
				}
			}

			return text;
		}
	}

	protected override void OnExecute()
	{
        Map map = Map.Instance;
        List<MapLayoutSlot> slots = map.MapLayout.Slots;
        Spice spice = m_spicePrefab.Resolve();
		for(int i = 0; i < slots.Count; ++i)
		{
			MapLayoutSlot slot = slots[i];
			// When m_position is none, both flags are ignored and every slot is processed.
			if(!m_position.isNone)
			{
				// A slot is skipped if it fails any enabled check. For example, with only the X
				// check and position (2, 5), slots in column 2 are kept whatever their row.
				if((m_checkPositionX && !slot.InColumn(m_position.value.x)) ||
					(m_checkPositionY && !slot.InRow(m_position.value.y)))
				{
					continue;
				}
			}

			// The spice is resolved once before the loop, and that same spice is passed for every
			// slot.
			slot.RemoveSpices(spice, true);
		}
		
		this.EndAction(true);
	}

	public override string Validate()
	{
		string baseError = base.Validate();

		Spice spicePrefab = this.m_spicePrefab.Resolve();

		if(spicePrefab != null)
		{
			// Passing true includes inactive children, so disabled EffectControllers also trigger
			// the error.
			EffectController[] effectControllers = spicePrefab.GetComponentsInChildren<EffectController>(true);
			if(effectControllers.Length > 0)
			{
				// This message takes the place of the base error rather than being added to it.
				return "Node " + node.ID + ": '" + name + "'" + " -> RemoveSpiceTask's spice prefab (" + spicePrefab + ") contains EffectControllers! Replace SFX with AmbientController and remove ParticleEffectController.'";
			}
		}

		return baseError;
	}

	public IEnumerable<ITaskHolder> GetTaskHolders()
	{
		Spice spicePrefab = m_spicePrefab.Resolve();
		if(spicePrefab != null)
		{
			yield return spicePrefab;
		} 
	}


}
