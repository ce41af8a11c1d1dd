/*
 * Converts a RemoveElementIndexFromList action over string elements to and from a dictionary of
 * fsData, with each member handled by a typed call. DoSerialize writes four members and passes the
 * matching value of a cached default action with each one. DoDeserialize reads five keys into a
 * model that CreateInstance creates through the public constructor. _versionInfo gives
 * fsIAotConverter the same member list, written as type names in text.
 */
using System;
using System.Collections.Generic;
using ParadoxNotion.Serialization.FullSerializer;
using UnityEngine;
using ParadoxNotion.Serialization.FullSerializer.Internal;

namespace ParadoxNotion.Serialization.FullSerializer.Speedup
{
	public class NodeCanvas_Tasks_Actions_RemoveElementIndexFromList_string__DirectConverter : fsDirectConverter<NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<System.String>>, fsIAotConverter
	{
		/// <summary>
		/// Returns the table built in the field initializer.
		/// </summary>
		fsAotVersionInfo fsIAotConverter.VersionInfo => _versionInfo;

		/// <summary>
		/// "List&lt;string&gt;" and "BBParameter&lt;int&gt;" here name the same types as
		/// List&lt;System.String&gt; and BBParameter&lt;System.Int32&gt; in the methods, since
		/// string and int are C# aliases.
		/// </summary>
		private fsAotVersionInfo _versionInfo = new fsAotVersionInfo
		{
			Members = new fsAotVersionInfo.Member[]
			{
				new fsAotVersionInfo.Member()
				{
					MemberName = "targetList",
					JsonName = "targetList",
					StorageType = "NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<string>>"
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
		/// One shared default action per class, null until DoSerialize first reads defaultModel.
		/// </summary>
		private static NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<System.String> _defaultModel;
		private static NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<System.String> defaultModel
		{
			get
			{
				// Constructs the default only on first access.
				if (_defaultModel == null)
				{
					_defaultModel = new NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<System.String>();
				}

				return _defaultModel;
			}
		}
		protected override fsResult DoSerialize(NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<System.String> model, Dictionary<string, fsData> serialized)
		{
			fsResult result = fsResult.Success;
			// All four calls below compare against this one reference.
			var ___defaults = defaultModel;
			// The list value and the default's list go in under "targetList"; the result is merged
			// into result and the method continues with the next member.
			result += this.SerializeMember<NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<System.String>>>(serialized, null, "targetList", model.targetList, ___defaults.targetList, false);
			result += this.SerializeMember<NodeCanvas.Framework.BBParameter<System.Int32>>(serialized, null, "targetIndex", model.targetIndex, ___defaults.targetIndex, false);
			result += this.SerializeMember<System.Boolean>(serialized, null, "_isActive", model._isActive, ___defaults._isActive, false);
			result += this.SerializeMember<NodeCanvas.Framework.Task.TaskAgent>(serialized, null, "overrideAgent", model.overrideAgent, ___defaults.overrideAgent, false);
			return result;
		}

		/// <summary>
		/// Fills an existing model through ref, one key per block.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<System.String> model)
		{
			fsResult result = fsResult.Success;

			{
				// DeserializeMember must assign the out variable, so the model's starting value
				// placed in temp_targetList never reaches the call, and the field receives the
				// call's output.
				NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<System.String>> temp_targetList = model.targetList;
				result += this.DeserializeMember<NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<System.String>>>(data, null, "targetList", out temp_targetList);
				model.targetList = temp_targetList;
			}

			{
				NodeCanvas.Framework.BBParameter<System.Int32> temp_targetIndex = model.targetIndex;
				result += this.DeserializeMember<NodeCanvas.Framework.BBParameter<System.Int32>>(data, null, "targetIndex", out temp_targetIndex);
				model.targetIndex = temp_targetIndex;
			}

			{
				// "_node" is read with the same block pattern as the other keys.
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

			// Holds the merged outcome of every read.
			return result;
		}
		/// <summary>
		/// Always creates a new action and takes nothing from data or storageType.
		/// </summary>
		public override object CreateInstance(fsData data, Type storageType)
		{
			return new NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<System.String>();
		}
	}
}
