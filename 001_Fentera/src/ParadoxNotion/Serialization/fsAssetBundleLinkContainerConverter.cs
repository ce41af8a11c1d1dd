/*
 * Writes an AssetBundleLinkContainer as a bare string holding its AssetBundleLink and rebuilds a
 * new container from that string on read, with cycle and inheritance support turned off.
 */
using System;
using ParadoxNotion.Serialization.FullSerializer;


/// <summary>
/// A converter that serializes AssetBundleLinkContainers
/// </summary>
namespace ParadoxNotion.Serialization
{
    public class fsAssetBundleLinkContainerConverter : fsDirectConverter
    {
        public override Type ModelType
        {
            get { return typeof( AssetBundleLinkContainer ); }
        }

        public override bool RequestCycleSupport( Type storageType )
        {
            return false;
        }

        public override bool RequestInheritanceSupport( Type storageType )
        {
            return false;
        }

        public override fsResult TrySerialize( object instance, out fsData serialized, Type storageType )
        {
            AssetBundleLinkContainer container = instance as AssetBundleLinkContainer;
            // A null or non-container instance is written as an empty string and still reported as
            // a success.
            serialized = new fsData( container == null ? string.Empty : container.AssetBundleLink );
            return fsResult.Success;
        }

        public override fsResult TryDeserialize( fsData storage, ref object instance, Type storageType )
        {
            // Any data that is not a string fails rather than producing an empty container.
            if( storage.IsString )
            {
                AssetBundleLinkContainer link = CreateLink();
                link.AssetBundleLink = storage.AsString;
                instance = link;
                return fsResult.Success;
            }

            return fsResult.Fail( "An AssetBundleLinkContainer has not been deserialized" );
        }

        /// <summary>
        /// Returns null because TryDeserialize creates and assigns the instance itself.
        /// </summary>
        public override object CreateInstance( fsData data, Type storageType )
        {
            return null;
        }

        /// <summary>
        /// Overridable so a subclass can return a derived container while reusing the string
        /// handling.
        /// </summary>
        protected virtual AssetBundleLinkContainer CreateLink()
        {
            return new AssetBundleLinkContainer();
        }
    }
}
