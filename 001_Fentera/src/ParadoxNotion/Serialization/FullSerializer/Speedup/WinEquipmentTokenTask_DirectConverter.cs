/*
 * Maps WinEquipmentTokenTask to and from JSON keyed m_allowReserved, _node, _isActive and
 * overrideAgent, which are the bool flag and the three task fields. Serialization writes every one
 * except _node, each beside the matching value of one default task that is created lazily and
 * shared by all converter instances. Deserialization reads all four back into the existing task.
 * CreateInstance returns a new task from the public parameterless constructor.
 */
namespace ParadoxNotion.Serialization.FullSerializer.Speedup
{
	using System;
	using System.Collections.Generic;

	public class WinEquipmentTokenTask_DirectConverter : fsDirectConverter<WinEquipmentTokenTask>, fsIAotConverter
	{
		private static global::WinEquipmentTokenTask _defaultModel;

		private fsAotVersionInfo _versionInfo = new fsAotVersionInfo
		{
			IsConstructorPublic = true,
			Members = new fsAotVersionInfo.Member[]
			{
				new fsAotVersionInfo.Member
				{
					// m_allowReserved is a plain bool stored under the same name as the field.
					// Renaming the field means changing MemberName, JsonName and both string keys
					// in the methods below.
					MemberName = "m_allowReserved",
					JsonName = "m_allowReserved",
					StorageType = "bool"
				},
				new fsAotVersionInfo.Member
				{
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

		private static WinEquipmentTokenTask defaultModel
		{
			get
			{
				if (_defaultModel == null)
				{
					_defaultModel = new global::WinEquipmentTokenTask();
				}

				return _defaultModel;
			}
		}

		protected override fsResult DoSerialize(WinEquipmentTokenTask model, Dictionary<string, fsData> serialized)
		{
			var result = fsResult.Success;

			var m_defaultModel = defaultModel;

			// One combined fsResult collects the outcome of each member, so a failure on
			// m_allowReserved still lets _isActive and overrideAgent be written.
			result += SerializeMember(serialized, null, "m_allowReserved", model.m_allowReserved, m_defaultModel.m_allowReserved);
			result += SerializeMember(serialized, null, "_isActive", model._isActive, m_defaultModel._isActive);
			result += SerializeMember(serialized, null, "overrideAgent", model.overrideAgent, m_defaultModel.overrideAgent);

			return result;
		}

		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref WinEquipmentTokenTask model)
		{
			var result = fsResult.Success;

			var t_m_allowReserved = model.m_allowReserved;
			result += DeserializeMember(data, null, "m_allowReserved", out t_m_allowReserved);
			model.m_allowReserved = t_m_allowReserved;

			// _node is taken from the data here, though DoSerialize writes no such key.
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

		public override object CreateInstance(fsData data, Type storageType)
		{
			return new WinEquipmentTokenTask();
		}
	}

}
