/*
 * Maps WinTokenTask to and from JSON keyed _node, _isActive and overrideAgent, which are the only
 * members it lists. DoSerialize writes _isActive and overrideAgent next to the values of a lazily
 * built shared default task. DoDeserialize reads those two keys plus _node into the task passed by
 * reference.
 */
namespace ParadoxNotion.Serialization.FullSerializer.Speedup
{
	using System;
	using System.Collections.Generic;

	public class WinTokenTask_DirectConverter : fsDirectConverter<WinTokenTask>, fsIAotConverter
	{
		private static global::WinTokenTask _defaultModel;

		private fsAotVersionInfo _versionInfo = new fsAotVersionInfo
		{
			IsConstructorPublic = true,
			Members = new fsAotVersionInfo.Member[]
			{
				new fsAotVersionInfo.Member
				{
					// These three entries are the whole member list. Adding a field to
					// WinTokenTask means adding an entry here and matching calls in both methods.
					MemberName = "_node",
					JsonName = "_node",
					StorageType = "NodeCanvas.Framework.Node"
				},
				new fsAotVersionInfo.Member
				{
					MemberName = "_isActive",
					JsonName = "_isActive",
					StorageType = "bool"
				},
				new fsAotVersionInfo.Member
				{
					MemberName = "overrideAgent",
					JsonName = "overrideAgent",
					StorageType = "NodeCanvas.Framework.Task.TaskAgent"
				}
			}
		};

		fsAotVersionInfo fsIAotConverter.VersionInfo
		{
			get { return _versionInfo; }
		}

		private static WinTokenTask defaultModel
		{
			get
			{
				if (_defaultModel == null)
				{
					_defaultModel = new global::WinTokenTask();
				}

				return _defaultModel;
			}
		}

		protected override fsResult DoSerialize(WinTokenTask model, Dictionary<string, fsData> serialized)
		{
			var result = fsResult.Success;

			var m_defaultModel = defaultModel;

			// The two results are summed, so one failing member does not stop the other from being
			// written.
			result += SerializeMember(serialized, null, "_isActive", model._isActive, m_defaultModel._isActive);
			result += SerializeMember(serialized, null, "overrideAgent", model.overrideAgent, m_defaultModel.overrideAgent);

			return result;
		}

		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref WinTokenTask model)
		{
			var result = fsResult.Success;

			var t_node = model._node;
			result += DeserializeMember(data, null, "_node", out t_node);
			model._node = t_node;

			var t__isActive = model._isActive;
			result += DeserializeMember(data, null, "_isActive", out t__isActive);
			model._isActive = t__isActive;

			var t_overrideAgent = model.overrideAgent;
			result += DeserializeMember(data, null, "overrideAgent", out t_overrideAgent);
			model.overrideAgent = t_overrideAgent;

			return result;
		}


		/// <summary>
		/// Ignores data and storageType, and every call yields a distinct new task.
		/// </summary>
		public override object CreateInstance(fsData data, Type storageType)
		{
			return new WinTokenTask();
		}
	}

}
