/*
 * Base converter for asset links: each link is written as a dictionary with "id" and "assetguid"
 * entries, left empty for a null link, and registered with the serializer's SerializationContext
 * when one is present. On read, subclasses supply the concrete link through CreateLink and the two
 * entries are copied back onto it.
 */
using System;
using ParadoxNotion.Serialization.FullSerializer;


/// <summary>
/// A converter that serializes AssetLInks
/// </summary>
namespace ParadoxNotion.Serialization
{
    public abstract class fsAssetLinkConverter : fsDirectConverter
    {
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
            // The dictionary is created even for a null link, so an empty dictionary rather than a
            // null value is stored.
            serialized = fsData.CreateDictionary();
            
            AssetLink link = instance as AssetLink;

            //In this case the store item is actually the index or id of the object
            if( !link.IsNull )
            {
                serialized.AsDictionary[ "id" ] = new fsData( link.Id );
                serialized.AsDictionary[ "assetguid" ] = new fsData( link.AssetGuid );
            }

            // Registration happens for null links too, after the entries are written.
            SerializationContext context = Serializer.Context.Get<SerializationContext>();
            if( context != null )
            {
                context.AddReference( link );
            }

            return fsResult.Success;
        }

        public override fsResult TryDeserialize( fsData storage, ref object instance, Type storageType )
        {
            if( storage.IsDictionary )
            {
                AssetLink link = CreateLink();
                instance = link;

                fsData idValueData;

                // A missing id leaves whatever value the new link from CreateLink starts with.
                if( storage.AsDictionary.TryGetValue( "id", out idValueData ) )
                {
                    link.Id = idValueData.AsString;
                }

                fsData assetGuid;

                if( storage.AsDictionary.TryGetValue( "assetguid", out assetGuid ) )
                {
                    link.AssetGuid = assetGuid.AsString;
                }
                else
                {
                    //we need to support old links that don't have a guid until they are updated
                    link.AssetGuid = Guid.Empty.ToString( "N" );
                }

                return fsResult.Success;
            }

            // Only dictionary data is accepted; the instance is left untouched in the failure
            // case.
            return fsResult.Fail( "An AssetLink has not been deserialized" );
        }

        public override object CreateInstance( fsData data, Type storageType )
        {
            return null;
        }

        /// <summary>
        /// Each subclass returns its own link type here, which is the object TryDeserialize fills
        /// in.
        /// </summary>
        protected abstract AssetLink CreateLink();
    }
}
