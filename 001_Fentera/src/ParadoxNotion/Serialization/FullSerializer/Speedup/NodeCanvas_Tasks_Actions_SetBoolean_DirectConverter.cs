/*
 * Reads and writes a SetBoolean action as a dictionary of fsData through typed per-member calls.
 * Writing covers the boolean parameter, the setTo mode, the active flag and the agent override,
 * each passed with the value of a cached default SetBoolean. Reading assigns those members and
 * "_node" onto a model that CreateInstance builds. _versionInfo lists the same members for
 * fsIAotConverter.
 */
using System;
using System.Collections.Generic;
using ParadoxNotion.Serialization.FullSerializer;
using UnityEngine;
using ParadoxNotion.Serialization.FullSerializer.Internal;

namespace ParadoxNotion.Serialization.FullSerializer.Speedup
{
	public class NodeCanvas_Tasks_Actions_SetBoolean_DirectConverter : fsDirectConverter<NodeCanvas.Tasks.Actions.SetBoolean>, fsIAotConverter
	{
		/// <summary>
		/// Only reachable through an fsIAotConverter reference.
		/// </summary>
		fsAotVersionInfo fsIAotConverter.VersionInfo => _versionInfo;

		/// <summary>
		/// setTo's storage type is the nested enum SetBoolean.BoolSetModes. Its key, like the
		/// others, must match the literal used in both methods.
		/// </summary>
		private fsAotVersionInfo _versionInfo = new fsAotVersionInfo
		{
			Members = new fsAotVersionInfo.Member[]
			{
				new fsAotVersionInfo.Member()
				{
					MemberName = "boolVariable",
					JsonName = "boolVariable",
					StorageType = "NodeCanvas.Framework.BBParameter<bool>"
				},
				new fsAotVersionInfo.Member()
				{
					MemberName = "setTo",
					JsonName = "setTo",
					StorageType = "NodeCanvas.Tasks.Actions.SetBoolean.BoolSetModes"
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
		/// One default SetBoolean per class, created lazily and then shared.
		/// </summary>
		private static NodeCanvas.Tasks.Actions.SetBoolean _defaultModel;
		private static NodeCanvas.Tasks.Actions.SetBoolean defaultModel
		{
			get
			{
				// Runs the constructor only while the cached instance is still null.
				if (_defaultModel == null)
				{
					_defaultModel = new NodeCanvas.Tasks.Actions.SetBoolean();
				}

				return _defaultModel;
			}
		}
		protected override fsResult DoSerialize(NodeCanvas.Tasks.Actions.SetBoolean model, Dictionary<string, fsData> serialized)
		{
			fsResult result = fsResult.Success;
			// One default reference for all four members in this call.
			var ___defaults = defaultModel;
			result += this.SerializeMember<NodeCanvas.Framework.BBParameter<System.Boolean>>(serialized, null, "boolVariable", model.boolVariable, ___defaults.boolVariable, false);
			// The enum mode is written under "setTo" together with the default's setTo; its result
			// is merged and writing continues.
			result += this.SerializeMember<NodeCanvas.Tasks.Actions.SetBoolean.BoolSetModes>(serialized, null, "setTo", model.setTo, ___defaults.setTo, false);
			result += this.SerializeMember<System.Boolean>(serialized, null, "_isActive", model._isActive, ___defaults._isActive, false);
			result += this.SerializeMember<NodeCanvas.Framework.Task.TaskAgent>(serialized, null, "overrideAgent", model.overrideAgent, ___defaults.overrideAgent, false);
			return result;
		}

		/// <summary>
		/// Assigns into the ref model; CreateInstance or the caller has already constructed it.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref NodeCanvas.Tasks.Actions.SetBoolean model)
		{
			fsResult result = fsResult.Success;

			{
				NodeCanvas.Framework.BBParameter<System.Boolean> temp_boolVariable = model.boolVariable;
				result += this.DeserializeMember<NodeCanvas.Framework.BBParameter<System.Boolean>>(data, null, "boolVariable", out temp_boolVariable);
				model.boolVariable = temp_boolVariable;
			}

			{
				// Because of out, DeserializeMember must assign temp_setTo, so setTo takes
				// whatever mode the call produced for the key.
				NodeCanvas.Tasks.Actions.SetBoolean.BoolSetModes temp_setTo = model.setTo;
				result += this.DeserializeMember<NodeCanvas.Tasks.Actions.SetBoolean.BoolSetModes>(data, null, "setTo", out temp_setTo);
				model.setTo = temp_setTo;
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

			// Holds all five read results merged.
			return result;
		}
		/// <summary>
		/// Ignores data and storageType and returns a new SetBoolean from its public constructor.
		/// </summary>
		public override object CreateInstance(fsData data, Type storageType)
		{
			return new NodeCanvas.Tasks.Actions.SetBoolean();
		}
	}
}
