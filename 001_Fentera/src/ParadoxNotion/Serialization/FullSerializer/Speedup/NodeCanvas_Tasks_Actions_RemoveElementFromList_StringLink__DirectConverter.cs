/*
 * Converts a RemoveElementFromList action over StringLink elements to and from a dictionary of
 * fsData keyed by member name, with each member handled by an explicit generic call instead of
 * reflection. DoSerialize writes the list, element, active flag and agent override, passing a
 * shared default instance's value alongside each one. DoDeserialize fills an existing model from
 * five keys, and CreateInstance supplies that model through the public constructor. _versionInfo
 * describes the same members to the fsIAotConverter interface.
 */
using System;
using System.Collections.Generic;
using ParadoxNotion.Serialization.FullSerializer;
using UnityEngine;
using ParadoxNotion.Serialization.FullSerializer.Internal;

namespace ParadoxNotion.Serialization.FullSerializer.Speedup
{
	public class NodeCanvas_Tasks_Actions_RemoveElementFromList_StringLink__DirectConverter : fsDirectConverter<NodeCanvas.Tasks.Actions.RemoveElementFromList<StringLink>>, fsIAotConverter
	{
		/// <summary>
		/// Implemented explicitly, so the table is only reachable through an fsIAotConverter
		/// reference, not through the class type.
		/// </summary>
		fsAotVersionInfo fsIAotConverter.VersionInfo => _versionInfo;

		/// <summary>
		/// Each entry pairs a C# member with its JSON key and its storage type written as text. The
		/// key strings must match the literals used in DoSerialize and DoDeserialize.
		/// IsConstructorPublic agrees with the public constructor that CreateInstance calls.
		/// </summary>
		private fsAotVersionInfo _versionInfo = new fsAotVersionInfo
		{
			Members = new fsAotVersionInfo.Member[]
			{
				new fsAotVersionInfo.Member()
				{
					MemberName = "targetList",
					JsonName = "targetList",
					StorageType = "NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<StringLink>>"
				},
				new fsAotVersionInfo.Member()
				{
					MemberName = "targetElement",
					JsonName = "targetElement",
					StorageType = "NodeCanvas.Framework.BBParameter<StringLink>"
				},
				new fsAotVersionInfo.Member()
				{
					MemberName = "_node",
					JsonName = "_node",
					StorageType = "NodeCanvas.Framework.Node"
				},
				new fsAotVersionInfo.Member()
				{
					MemberName = "_isActive",
					JsonName = "_isActive",
					StorageType = "bool"
				},
				new fsAotVersionInfo.Member()
				{
					MemberName = "overrideAgent",
					JsonName = "overrideAgent",
					StorageType = "NodeCanvas.Framework.Task.TaskAgent"
				},
			},
			IsConstructorPublic = true,
		};

		/// <summary>
		/// Static, so every converter object of this class shares one default instance; it stays
		/// null until DoSerialize first reads defaultModel.
		/// </summary>
		private static NodeCanvas.Tasks.Actions.RemoveElementFromList<StringLink> _defaultModel;
		private static NodeCanvas.Tasks.Actions.RemoveElementFromList<StringLink> defaultModel
		{
			get
			{
				// The first read builds the instance and later reads return the same object.
				if (_defaultModel == null)
				{
					_defaultModel = new NodeCanvas.Tasks.Actions.RemoveElementFromList<StringLink>();
				}

				return _defaultModel;
			}
		}
		protected override fsResult DoSerialize(NodeCanvas.Tasks.Actions.RemoveElementFromList<StringLink> model, Dictionary<string, fsData> serialized)
		{
			fsResult result = fsResult.Success;
			// Read once per call so all four members are compared against the same default object.
			var ___defaults = defaultModel;
			// Each call writes under a fixed key and passes the default's value for that member.
			// Its result is added into result with no early return, so a failure on one member
			// still lets the rest be written.
			result += this.SerializeMember<NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<StringLink>>>(serialized, null, "targetList", model.targetList, ___defaults.targetList, false);
			result += this.SerializeMember<NodeCanvas.Framework.BBParameter<StringLink>>(serialized, null, "targetElement", model.targetElement, ___defaults.targetElement, false);
			result += this.SerializeMember<System.Boolean>(serialized, null, "_isActive", model._isActive, ___defaults._isActive, false);
			result += this.SerializeMember<NodeCanvas.Framework.Task.TaskAgent>(serialized, null, "overrideAgent", model.overrideAgent, ___defaults.overrideAgent, false);
			return result;
		}

		/// <summary>
		/// The model comes in by ref, already constructed, and is updated field by field.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref NodeCanvas.Tasks.Actions.RemoveElementFromList<StringLink> model)
		{
			fsResult result = fsResult.Success;

			{
				// Because the argument is out, the call must assign it, so the field ends up
				// holding whatever DeserializeMember produced for this key; the call never reads
				// the starting value taken from the model.
				NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<StringLink>> temp_targetList = model.targetList;
				result += this.DeserializeMember<NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<StringLink>>>(data, null, "targetList", out temp_targetList);
				model.targetList = temp_targetList;
			}

			{
				NodeCanvas.Framework.BBParameter<StringLink> temp_targetElement = model.targetElement;
				result += this.DeserializeMember<NodeCanvas.Framework.BBParameter<StringLink>>(data, null, "targetElement", out temp_targetElement);
				model.targetElement = temp_targetElement;
			}

			{
				NodeCanvas.Framework.Node temp__node = model._node;
				result += this.DeserializeMember<NodeCanvas.Framework.Node>(data, null, "_node", out temp__node);
				model._node = temp__node;
			}

			{
				System.Boolean temp__isActive = model._isActive;
				result += this.DeserializeMember<System.Boolean>(data, null, "_isActive", out temp__isActive);
				model._isActive = temp__isActive;
			}

			{
				NodeCanvas.Framework.Task.TaskAgent temp_overrideAgent = model.overrideAgent;
				result += this.DeserializeMember<NodeCanvas.Framework.Task.TaskAgent>(data, null, "overrideAgent", out temp_overrideAgent);
				model.overrideAgent = temp_overrideAgent;
			}

			// Holds the merged outcome of all five reads, since none of them stops the others.
			return result;
		}
		/// <summary>
		/// Ignores both data and storageType and returns a new instance from the parameterless
		/// constructor.
		/// </summary>
		public override object CreateInstance(fsData data, Type storageType)
		{
			return new NodeCanvas.Tasks.Actions.RemoveElementFromList<StringLink>();
		}
	}
}
