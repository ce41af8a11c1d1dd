/*
 * Maps WheelOfFortune.WheelData to and from a JSON object with one key, Segments, holding a list
 * of SegmentData. Serialization passes the field alongside the same field of a lazily created
 * default instance shared by all converters of this type. Deserialization overwrites Segments on
 * the model passed by reference.
 */
namespace ParadoxNotion.Serialization.FullSerializer.Speedup
{
	using System;
	using System.Collections.Generic;

	public class WheelOfFortune_WheelData_DirectConverter : fsDirectConverter<WheelOfFortune.WheelData>, fsIAotConverter
	{
		private static global::WheelOfFortune.WheelData _defaultModel;

		private fsAotVersionInfo _versionInfo = new fsAotVersionInfo
		{
			IsConstructorPublic = true,
			Members = new fsAotVersionInfo.Member[]
			{
				new fsAotVersionInfo.Member
				{
					// The storage type string names the list type exactly, so changing the type of
					// the Segments field means updating it here.
					MemberName = "Segments",
					JsonName = "Segments",
					StorageType = "System.Collections.Generic.List<WheelOfFortune.SegmentData>"
				}
			}
		};

		fsAotVersionInfo fsIAotConverter.VersionInfo
		{
			get { return _versionInfo; }
		}

		private static WheelOfFortune.WheelData defaultModel
		{
			get
			{
				if (_defaultModel == null)
				{
					_defaultModel = new global::WheelOfFortune.WheelData();
				}

				return _defaultModel;
			}
		}

		protected override fsResult DoSerialize(WheelOfFortune.WheelData model, Dictionary<string, fsData> serialized)
		{
			var result = fsResult.Success;

			var m_defaultModel = defaultModel;

			result += SerializeMember(serialized, null, "Segments", model.Segments, m_defaultModel.Segments);

			return result;
		}

		/// <summary>
		/// Only Segments is assigned and the model object itself is kept, so references to it stay
		/// valid.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref WheelOfFortune.WheelData model)
		{
			var result = fsResult.Success;

			var t_Segments = model.Segments;
			result += DeserializeMember(data, null, "Segments", out t_Segments);
			model.Segments = t_Segments;

			return result;
		}


		public override object CreateInstance(fsData data, Type storageType)
		{
			return new WheelOfFortune.WheelData();
		}
	}

}
