/*
 * Reads and writes a RemoveElementFromList action over UnityEngine.Vector2 elements as a
 * dictionary of fsData, handling each member through a typed call. Serialization writes four
 * members and compares each one against a lazily built default action. Deserialization assigns
 * five members onto a model that CreateInstance or the caller has already built. _versionInfo
 * lists the members, their JSON keys and storage type names, and fsIAotConverter exposes that
 * list.
 */
using System;
using System.Collections.Generic;
using ParadoxNotion.Serialization.FullSerializer;
using UnityEngine;
using ParadoxNotion.Serialization.FullSerializer.Internal;

namespace ParadoxNotion.Serialization.FullSerializer.Speedup
{
	public class NodeCanvas_Tasks_Actions_RemoveElementFromList_UnityEngine_Vector2__DirectConverter : fsDirectConverter<NodeCanvas.Tasks.Actions.RemoveElementFromList<UnityEngine.Vector2>>, fsIAotConverter
	{
		/// <summary>
		/// Returns the same table object on every access, because the field is built once per
		/// converter object.
		/// </summary>
		fsAotVersionInfo fsIAotConverter.VersionInfo => _versionInfo;

		/// <summary>
		/// The JSON keys here equal the member names and the literals in the methods below, so
		/// renaming one without the others breaks the match between the table and the data actually
		/// read and written.
		/// </summary>
		private fsAotVersionInfo _versionInfo = new fsAotVersionInfo
		{
			Members = new fsAotVersionInfo.Member[]
			{
				new fsAotVersionInfo.Member()
				{
					MemberName = "targetList",
					JsonName = "targetList",
					StorageType = "NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<UnityEngine.Vector2>>"
				},
				new fsAotVersionInfo.Member()
				{
					MemberName = "targetElement",
					JsonName = "targetElement",
					StorageType = "NodeCanvas.Framework.BBParameter<UnityEngine.Vector2>"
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
		/// Shared by all converter objects of this class and created on first use in DoSerialize
		/// only.
		/// </summary>
		private static NodeCanvas.Tasks.Actions.RemoveElementFromList<UnityEngine.Vector2> _defaultModel;
		private static NodeCanvas.Tasks.Actions.RemoveElementFromList<UnityEngine.Vector2> defaultModel
		{
			get
			{
				// The null check means the constructor runs once for this class, and every later
				// call reuses the same object.
				if (_defaultModel == null)
				{
					_defaultModel = new NodeCanvas.Tasks.Actions.RemoveElementFromList<UnityEngine.Vector2>();
				}

				return _defaultModel;
			}
		}
		protected override fsResult DoSerialize(NodeCanvas.Tasks.Actions.RemoveElementFromList<UnityEngine.Vector2> model, Dictionary<string, fsData> serialized)
		{
			fsResult result = fsResult.Success;
			// Taken once so that every SerializeMember call in this method uses the same default
			// object.
			var ___defaults = defaultModel;
			// The value and the default's value for the same member go in together under the key
			// "targetList". The returned fsResult is merged into result instead of ending the
			// method.
			result += this.SerializeMember<NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<UnityEngine.Vector2>>>(serialized, null, "targetList", model.targetList, ___defaults.targetList, false);
			result += this.SerializeMember<NodeCanvas.Framework.BBParameter<UnityEngine.Vector2>>(serialized, null, "targetElement", model.targetElement, ___defaults.targetElement, false);
			result += this.SerializeMember<System.Boolean>(serialized, null, "_isActive", model._isActive, ___defaults._isActive, false);
			result += this.SerializeMember<NodeCanvas.Framework.Task.TaskAgent>(serialized, null, "overrideAgent", model.overrideAgent, ___defaults.overrideAgent, false);
			return result;
		}

		/// <summary>
		/// Fills the model in place through ref; the order of the blocks decides the order in which
		/// keys are read.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref NodeCanvas.Tasks.Actions.RemoveElementFromList<UnityEngine.Vector2> model)
		{
			fsResult result = fsResult.Success;

			{
				// The out argument has to be assigned by the call, so the model field takes what
				// DeserializeMember produced for "targetList" regardless of its earlier value.
				NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<UnityEngine.Vector2>> temp_targetList = model.targetList;
				result += this.DeserializeMember<NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<UnityEngine.Vector2>>>(data, null, "targetList", out temp_targetList);
				model.targetList = temp_targetList;
			}

			{
				// BBParameter over a Vector2 element; the same read-then-assign pattern as the
				// list above.
				NodeCanvas.Framework.BBParameter<UnityEngine.Vector2> temp_targetElement = model.targetElement;
				result += this.DeserializeMember<NodeCanvas.Framework.BBParameter<UnityEngine.Vector2>>(data, null, "targetElement", out temp_targetElement);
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

			// Holds all five per-member results merged, so a failing key still lets the later keys
			// be read.
			return result;
		}
		/// <summary>
		/// Builds a fresh action without consulting data or storageType, consistent with
		/// IsConstructorPublic being true.
		/// </summary>
		public override object CreateInstance(fsData data, Type storageType)
		{
			return new NodeCanvas.Tasks.Actions.RemoveElementFromList<UnityEngine.Vector2>();
		}
	}
}
