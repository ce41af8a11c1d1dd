/*
 * Provides three converters for asset link types. The scene and scene-set converters only name
 * their model type and create empty links for the base fsAssetLinkConverter. The spice converter
 * also writes and reads an extra "instanceid" entry next to the data the base produces.
 */
using System;
using ParadoxNotion.Serialization.FullSerializer;

namespace ParadoxNotion.Serialization
{
    public class fsSceneLinkConverter : fsAssetLinkConverter
    {
        public override System.Type ModelType
        {
            get { return typeof(SceneLink); }
        }

        protected override AssetLink CreateLink()
        {
            return new SceneLink();
        }
    }

    public class fsSceneSetLinkConverter : fsAssetLinkConverter
    {
        public override System.Type ModelType
        {
            get { return typeof(SceneSetLink); }
        }

        protected override AssetLink CreateLink()
        {
            return new SceneSetLink();
        }
    }

    public class fsSpiceLinkConverter : fsAssetLinkConverter
    {
        public override System.Type ModelType
        {
            get { return typeof(SpiceLink); }
        }

        public override FullSerializer.fsResult TrySerialize(object instance, out FullSerializer.fsData serialized, Type storageType)
        {
            // The data written by the base is what gets extended below. This method reports
            // Success whatever the base returned.
            base.TrySerialize(instance, out serialized, storageType);

            SpiceLink link = instance as SpiceLink;
            // Null links get no "instanceid" key. Non-null links add it to the dictionary the base
            // produced.
            if (!link.IsNull)
            {
                serialized.AsDictionary["instanceid"] = new fsData(link.InstanceId);
            }

            return FullSerializer.fsResult.Success;
        }

        public override FullSerializer.fsResult TryDeserialize(FullSerializer.fsData storage, ref object instance, Type storageType)
        {
            var result = base.TryDeserialize(storage, ref instance, storageType);
            // The instance id is only read back when the base deserialization succeeded. The base
            // result is returned either way.
            if (result.Succeeded)
            {
                SpiceLink link = instance as SpiceLink;
                FullSerializer.fsData instanceDataTest;
                // Data without an "instanceid" key, such as a null link's, leaves InstanceId
                // unchanged.
                if (storage.IsDictionary && storage.AsDictionary.TryGetValue("instanceid", out instanceDataTest))
                {
                    link.InstanceId = instanceDataTest.AsString;
                }
            }

            return result;
        }

        protected override AssetLink CreateLink()
        {
            return new SpiceLink();
        }
    }
}
