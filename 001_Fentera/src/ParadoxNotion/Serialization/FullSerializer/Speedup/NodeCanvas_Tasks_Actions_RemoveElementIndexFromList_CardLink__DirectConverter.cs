/*
 * Serializes a RemoveElementIndexFromList action over CardLink elements into a dictionary of
 * fsData, and deserializes it back, using typed per-member calls. DoSerialize writes the list, the
 * index parameter, the active flag and the agent override, each paired with the value from a
 * static default action. DoDeserialize reads those keys plus "_node" into a model produced by
 * CreateInstance. _versionInfo lists the same members for fsIAotConverter.
 */
using System;
using System.Collections.Generic;
using ParadoxNotion.Serialization.FullSerializer;
using UnityEngine;
using ParadoxNotion.Serialization.FullSerializer.Internal;

namespace ParadoxNotion.Serialization.FullSerializer.Speedup
{
	public class NodeCanvas_Tasks_Actions_RemoveElementIndexFromList_CardLink__DirectConverter : fsDirectConverter<NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<CardLink>>, fsIAotConverter
	{
		/// <summary>
		/// Explicit interface member that returns the per-instance table below.
		/// </summary>
		fsAotVersionInfo fsIAotConverter.VersionInfo => _versionInfo;

		/// <summary>
		/// The storage type text "BBParameter&lt;int&gt;" names the same type that the methods
		/// spell as BBParameter&lt;System.Int32&gt;, because int is the C# alias for System.Int32.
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
					MemberName = "targetIndex",
					JsonName = "targetIndex",
					StorageType = "NodeCanvas.Framework.BBParameter<int>"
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
		/// One default action for the whole class, created lazily and kept for the life of the
		/// program.
		/// </summary>
		private static NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<CardLink> _defaultModel;
		private static NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<CardLink> defaultModel
		{
			get
			{
				// Creates the instance only when it is still null; afterwards the same object is
				// returned.
				if (_defaultModel == null)
				{
					_defaultModel = new NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<CardLink>();
				}

				return _defaultModel;
			}
		}
		protected override fsResult DoSerialize(NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<CardLink> model, Dictionary<string, fsData> serialized)
		{
			fsResult result = fsResult.Success;
			// Fetched once per call so that all four comparisons use the same instance.
			var ___defaults = defaultModel;
			result += this.SerializeMember<NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<CardLink>>>(serialized, null, "targetList", model.targetList, ___defaults.targetList, false);
			// Index parameter written under "targetIndex" with the default's targetIndex for
			// comparison; its result is merged and the remaining members are still written.
			result += this.SerializeMember<NodeCanvas.Framework.BBParameter<System.Int32>>(serialized, null, "targetIndex", model.targetIndex, ___defaults.targetIndex, false);
			result += this.SerializeMember<System.Boolean>(serialized, null, "_isActive", model._isActive, ___defaults._isActive, false);
			result += this.SerializeMember<NodeCanvas.Framework.Task.TaskAgent>(serialized, null, "overrideAgent", model.overrideAgent, ___defaults.overrideAgent, false);
			return result;
		}

		/// <summary>
		/// Works on an existing model passed by ref and replaces its fields one block at a time.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<CardLink> model)
		{
			fsResult result = fsResult.Success;

			{
				// With an out parameter, the call must assign temp_targetList, so the field ends
				// up with DeserializeMember's output for this key; the model value loaded into
				// temp_targetList is never read by the call.
				NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<CardLink>> temp_targetList = model.targetList;
				result += this.DeserializeMember<NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<CardLink>>>(data, null, "targetList", out temp_targetList);
				model.targetList = temp_targetList;
			}

			{
				// The same out pattern for the index parameter.
				NodeCanvas.Framework.BBParameter<System.Int32> temp_targetIndex = model.targetIndex;
				result += this.DeserializeMember<NodeCanvas.Framework.BBParameter<System.Int32>>(data, null, "targetIndex", out temp_targetIndex);
				model.targetIndex = temp_targetIndex;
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

			// Holds the combination of all five read results.
			return result;
		}
		/// <summary>
		/// Returns a new action from the public parameterless constructor; data and storageType
		/// play no part.
		/// </summary>
		public override object CreateInstance(fsData data, Type storageType)
		{
			return new NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<CardLink>();
		}
	}
}
