/*
 * Moves a RemoveElementIndexFromList action over Keyword elements between its object form and a
 * dictionary of fsData, one explicitly typed member at a time. Writing covers the list, index,
 * active flag and agent override, each passed with the matching value from a lazily created
 * default action. Reading fills five keys, including "_node", into a model that CreateInstance
 * builds with the public constructor. _versionInfo mirrors the member names and storage types for
 * fsIAotConverter.
 */
using System;
using System.Collections.Generic;
using ParadoxNotion.Serialization.FullSerializer;
using UnityEngine;
using ParadoxNotion.Serialization.FullSerializer.Internal;

namespace ParadoxNotion.Serialization.FullSerializer.Speedup
{
	public class NodeCanvas_Tasks_Actions_RemoveElementIndexFromList_Keyword__DirectConverter : fsDirectConverter<NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<Keyword>>, fsIAotConverter
	{
		/// <summary>
		/// Only visible through the fsIAotConverter interface.
		/// </summary>
		fsAotVersionInfo fsIAotConverter.VersionInfo => _versionInfo;

		/// <summary>
		/// Keys and member names are identical, and the method bodies below use the same string
		/// literals, so all three places have to change together.
		/// </summary>
		private fsAotVersionInfo _versionInfo = new fsAotVersionInfo
		{
			Members = new fsAotVersionInfo.Member[]
			{
				new fsAotVersionInfo.Member()
				{
					MemberName = "targetList",
					JsonName = "targetList",
					StorageType = "NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<Keyword>>"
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
		/// Static and shared, so serializing many actions constructs only one default.
		/// </summary>
		private static NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<Keyword> _defaultModel;
		private static NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<Keyword> defaultModel
		{
			get
			{
				// Lazy initialization: the null check runs on each access, and construction
				// happens only on the first one.
				if (_defaultModel == null)
				{
					_defaultModel = new NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<Keyword>();
				}

				return _defaultModel;
			}
		}
		protected override fsResult DoSerialize(NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<Keyword> model, Dictionary<string, fsData> serialized)
		{
			fsResult result = fsResult.Success;
			// Single default reference used for every member in this call.
			var ___defaults = defaultModel;
			// Writes "targetList" and passes the default's targetList. Results accumulate through
			// +=, so an error here does not skip the later members.
			result += this.SerializeMember<NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<Keyword>>>(serialized, null, "targetList", model.targetList, ___defaults.targetList, false);
			result += this.SerializeMember<NodeCanvas.Framework.BBParameter<System.Int32>>(serialized, null, "targetIndex", model.targetIndex, ___defaults.targetIndex, false);
			result += this.SerializeMember<System.Boolean>(serialized, null, "_isActive", model._isActive, ___defaults._isActive, false);
			result += this.SerializeMember<NodeCanvas.Framework.Task.TaskAgent>(serialized, null, "overrideAgent", model.overrideAgent, ___defaults.overrideAgent, false);
			return result;
		}

		/// <summary>
		/// Assigns into the ref model rather than creating one; CreateInstance produces the object
		/// beforehand.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<Keyword> model)
		{
			fsResult result = fsResult.Success;

			{
				// The out argument must be assigned by DeserializeMember, so the line after it
				// stores exactly what the call produced for "targetList".
				NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<Keyword>> temp_targetList = model.targetList;
				result += this.DeserializeMember<NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<Keyword>>>(data, null, "targetList", out temp_targetList);
				model.targetList = temp_targetList;
			}

			{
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
				// Active flag read under the key "_isActive", matching the name used when writing.
				System.Boolean temp__isActive = model._isActive;
				result += this.DeserializeMember<System.Boolean>(data, null, "_isActive", out temp__isActive);
				model._isActive = temp__isActive;
			}

			{
				NodeCanvas.Framework.Task.TaskAgent temp_overrideAgent = model.overrideAgent;
				result += this.DeserializeMember<NodeCanvas.Framework.Task.TaskAgent>(data, null, "overrideAgent", out temp_overrideAgent);
				model.overrideAgent = temp_overrideAgent;
			}

			// Holds the merged result of all five member reads.
			return result;
		}
		/// <summary>
		/// Neither argument is used; each call yields a separate new action.
		/// </summary>
		public override object CreateInstance(fsData data, Type storageType)
		{
			return new NodeCanvas.Tasks.Actions.RemoveElementIndexFromList<Keyword>();
		}
	}
}
