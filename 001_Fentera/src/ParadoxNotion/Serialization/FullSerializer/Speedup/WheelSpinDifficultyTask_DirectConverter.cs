/*
 * Maps WheelSpinDifficultyTask to and from JSON keyed by its field names m_amount, _node,
 * _isActive and overrideAgent. DoSerialize writes three of them and not _node, while DoDeserialize
 * reads all four. Each written value goes out next to the matching value of a shared default task
 * that is built on first use.
 */
namespace ParadoxNotion.Serialization.FullSerializer.Speedup
{
	using System;
	using System.Collections.Generic;

	public class WheelSpinDifficultyTask_DirectConverter : fsDirectConverter<WheelSpinDifficultyTask>, fsIAotConverter
	{
		private static global::WheelSpinDifficultyTask _defaultModel;

		private fsAotVersionInfo _versionInfo = new fsAotVersionInfo
		{
			IsConstructorPublic = true,
			Members = new fsAotVersionInfo.Member[]
			{
				new fsAotVersionInfo.Member
				{
					// Order and spelling here must match the fields, since MemberName and JsonName
					// are the same strings used by the Serialize and Deserialize calls below.
					MemberName = "m_amount",
					JsonName = "m_amount",
					StorageType = "NodeCanvas.Framework.BBParameter<int>"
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

		/// <summary>
		/// Built once and reused for every DoSerialize call. It must not be mutated, since its
		/// field values are what each task's values are written against.
		/// </summary>
		private static WheelSpinDifficultyTask defaultModel
		{
			get
			{
				if (_defaultModel == null)
				{
					_defaultModel = new global::WheelSpinDifficultyTask();
				}

				return _defaultModel;
			}
		}

		protected override fsResult DoSerialize(WheelSpinDifficultyTask model, Dictionary<string, fsData> serialized)
		{
			var result = fsResult.Success;

			var m_defaultModel = defaultModel;

			result += SerializeMember(serialized, null, "m_amount", model.m_amount, m_defaultModel.m_amount);
			result += SerializeMember(serialized, null, "_isActive", model._isActive, m_defaultModel._isActive);
			result += SerializeMember(serialized, null, "overrideAgent", model.overrideAgent, m_defaultModel.overrideAgent);

			return result;
		}

		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref WheelSpinDifficultyTask model)
		{
			var result = fsResult.Success;

			var t_m_amount = model.m_amount;
			result += DeserializeMember(data, null, "m_amount", out t_m_amount);
			model.m_amount = t_m_amount;

			// This key is read even though DoSerialize never writes a _node key.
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
			return new WheelSpinDifficultyTask();
		}
	}

}
