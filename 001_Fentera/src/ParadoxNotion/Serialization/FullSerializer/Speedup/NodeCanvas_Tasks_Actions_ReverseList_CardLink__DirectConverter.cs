/*
 * Serializes a ReverseList action over CardLink elements to a dictionary of fsData and back, using
 * one typed call per member. DoSerialize writes the target list, active flag and agent override,
 * each alongside the value from a lazily created default action. DoDeserialize reads four keys,
 * adding "_node", into a model made by CreateInstance. _versionInfo describes these members for
 * fsIAotConverter.
 */
using System;
using System.Collections.Generic;
using ParadoxNotion.Serialization.FullSerializer;
using UnityEngine;
using ParadoxNotion.Serialization.FullSerializer.Internal;

namespace ParadoxNotion.Serialization.FullSerializer.Speedup
{
	public class NodeCanvas_Tasks_Actions_ReverseList_CardLink__DirectConverter : fsDirectConverter<NodeCanvas.Tasks.Actions.ReverseList<CardLink>>, fsIAotConverter
	{
		/// <summary>
		/// Explicit interface implementation that returns the table below.
		/// </summary>
		fsAotVersionInfo fsIAotConverter.VersionInfo => _versionInfo;

		/// <summary>
		/// Four entries, each pairing a member with the same-named JSON key and a storage type in
		/// text; the literals in the methods must match these keys.
		/// </summary>
		private fsAotVersionInfo _versionInfo = new fsAotVersionInfo
		{
			Members = new fsAotVersionInfo.Member[]
			{
				new fsAotVersionInfo.Member()
				{
					MemberName = "targetList",
					JsonName = "targetList",
					StorageType = "NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<CardLink>>"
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
		/// Static default action shared by every converter object of this class.
		/// </summary>
		private static NodeCanvas.Tasks.Actions.ReverseList<CardLink> _defaultModel;
		private static NodeCanvas.Tasks.Actions.ReverseList<CardLink> defaultModel
		{
			get
			{
				// Builds the default on the first access and returns the cached object afterwards.
				if (_defaultModel == null)
				{
					_defaultModel = new NodeCanvas.Tasks.Actions.ReverseList<CardLink>();
				}

				return _defaultModel;
			}
		}
		protected override fsResult DoSerialize(NodeCanvas.Tasks.Actions.ReverseList<CardLink> model, Dictionary<string, fsData> serialized)
		{
			fsResult result = fsResult.Success;
			// Fetched once so that all three members compare against the same object.
			var ___defaults = defaultModel;
			// Writes "targetList" with the default's list for comparison; the merged result lets
			// the remaining two members still be written if this one fails.
			result += this.SerializeMember<NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<CardLink>>>(serialized, null, "targetList", model.targetList, ___defaults.targetList, false);
			result += this.SerializeMember<System.Boolean>(serialized, null, "_isActive", model._isActive, ___defaults._isActive, false);
			result += this.SerializeMember<NodeCanvas.Framework.Task.TaskAgent>(serialized, null, "overrideAgent", model.overrideAgent, ___defaults.overrideAgent, false);
			return result;
		}

		/// <summary>
		/// Updates the ref model in place, key by key.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref NodeCanvas.Tasks.Actions.ReverseList<CardLink> model)
		{
			fsResult result = fsResult.Success;

			{
				// The out argument forces DeserializeMember to assign temp_targetList, so the
				// field receives the call's result rather than its previous value.
				NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<CardLink>> temp_targetList = model.targetList;
				result += this.DeserializeMember<NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<CardLink>>>(data, null, "targetList", out temp_targetList);
				model.targetList = temp_targetList;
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

			// Holds the combined result of the four reads.
			return result;
		}
		/// <summary>
		/// Returns a new ReverseList of CardLink whatever data and storageType hold.
		/// </summary>
		public override object CreateInstance(fsData data, Type storageType)
		{
			return new NodeCanvas.Tasks.Actions.ReverseList<CardLink>();
		}
	}
}
