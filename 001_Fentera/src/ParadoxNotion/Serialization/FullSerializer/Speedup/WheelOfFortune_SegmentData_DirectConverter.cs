/*
 * Maps WheelOfFortune.SegmentData to and from a JSON object keyed ChanceTypeDescriptors, BBCards
 * and Id. DoSerialize writes each field next to the same field of one lazily built default
 * instance. DoDeserialize reads the three keys back into the model it is given, and CreateInstance
 * supplies a fresh object. The version info describes the same three members and their storage
 * types through fsIAotConverter.
 */
namespace ParadoxNotion.Serialization.FullSerializer.Speedup
{
	using System;
	using System.Collections.Generic;

	public class WheelOfFortune_SegmentData_DirectConverter : fsDirectConverter<WheelOfFortune.SegmentData>, fsIAotConverter
	{
		/// <summary>
		/// Shared by every instance of this converter and created on first use by defaultModel.
		/// </summary>
		private static global::WheelOfFortune.SegmentData _defaultModel;

		/// <summary>
		/// The member names, JSON keys and storage type strings must stay in step with the
		/// SegmentData fields and with the string keys used in DoSerialize and DoDeserialize.
		/// </summary>
		private fsAotVersionInfo _versionInfo = new fsAotVersionInfo
		{
			IsConstructorPublic = true,
			Members = new fsAotVersionInfo.Member[]
			{
				new fsAotVersionInfo.Member
				{
					MemberName = "ChanceTypeDescriptors",
					JsonName = "ChanceTypeDescriptors",
					StorageType = "System.Collections.Generic.List<ChanceCardTask.ChanceTypeDescriptor>"
				},
				new fsAotVersionInfo.Member
				{
					MemberName = "BBCards",
					JsonName = "BBCards",
					StorageType = "NodeCanvas.Framework.BBParameter<System.Collections.Generic.List<CardLink>>"
				},
				new fsAotVersionInfo.Member
				{
					MemberName = "Id",
					JsonName = "Id",
					StorageType = "string"
				}
			}
		};

		fsAotVersionInfo fsIAotConverter.VersionInfo
		{
			get { return _versionInfo; }
		}

		private static WheelOfFortune.SegmentData defaultModel
		{
			get
			{
				if (_defaultModel == null)
				{
					_defaultModel = new global::WheelOfFortune.SegmentData();
				}

				return _defaultModel;
			}
		}

		protected override fsResult DoSerialize(WheelOfFortune.SegmentData model, Dictionary<string, fsData> serialized)
		{
			var result = fsResult.Success;

			var m_defaultModel = defaultModel;

			// Every member call runs even if an earlier one fails, and += folds all the outcomes
			// into one fsResult.
			result += SerializeMember(serialized, null, "ChanceTypeDescriptors", model.ChanceTypeDescriptors, m_defaultModel.ChanceTypeDescriptors);
			result += SerializeMember(serialized, null, "BBCards", model.BBCards, m_defaultModel.BBCards);
			result += SerializeMember(serialized, null, "Id", model.Id, m_defaultModel.Id);

			return result;
		}

		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref WheelOfFortune.SegmentData model)
		{
			var result = fsResult.Success;

			var t_ChanceTypeDescriptors = model.ChanceTypeDescriptors;
			result += DeserializeMember(data, null, "ChanceTypeDescriptors", out t_ChanceTypeDescriptors);
			model.ChanceTypeDescriptors = t_ChanceTypeDescriptors;

			var t_BBCards = model.BBCards;
			result += DeserializeMember(data, null, "BBCards", out t_BBCards);
			model.BBCards = t_BBCards;

			var t_Id = model.Id;
			result += DeserializeMember(data, null, "Id", out t_Id);
			model.Id = t_Id;

			return result;
		}

		/// <summary>
		/// Ignores the incoming data and storage type, and relies on the public parameterless
		/// constructor that IsConstructorPublic records.
		/// </summary>
		public override object CreateInstance(fsData data, Type storageType)
		{
			return new WheelOfFortune.SegmentData();
		}
	}

}
