/*
 * Extends the shared asset-link format for CardLink with an extra "instanceid" entry, written only
 * for non-null links and read back only after the base converter has built the link from a
 * dictionary.
 */
using System;
using ParadoxNotion.Serialization.FullSerializer;


/// <summary>
/// A converter that serializes CardLinks
/// </summary>
namespace ParadoxNotion.Serialization
{
    public class fsCardLinkConverter : fsAssetLinkConverter
    {
        public override Type ModelType
        {
            get { return typeof( CardLink ); }
        }

        public override fsResult TrySerialize( object instance, out fsData serialized, Type storageType )
        {
            // The base result is not checked because the base serializer always reports success;
            // this method then adds to the dictionary it created.
            base.TrySerialize( instance, out serialized, storageType );

            CardLink link = instance as CardLink;

            if( !link.IsNull )
            {
                serialized.AsDictionary[ "instanceid" ] = new fsData( link.InstanceId );
            }

            return fsResult.Success;
        }

        public override fsResult TryDeserialize( fsData storage, ref object instance, Type storageType )
        {
            //In this case the store item is actually the index or id of the object

            fsResult baseResult = base.TryDeserialize( storage, ref instance, storageType );

            if( baseResult.Succeeded )
            {
                CardLink link = instance as CardLink;

                fsData instanceIdValueData;

                if( storage.IsDictionary && storage.AsDictionary.TryGetValue( "instanceid", out instanceIdValueData ) )
                {
                    // Data without "instanceid" leaves the field at the new link's starting value,
                    // so older entries still load.
                    link.InstanceId = instanceIdValueData.AsString;
                }
            }

            // The base result is returned, so a failed base read is passed on unchanged.
            return baseResult;
        }

        protected override AssetLink CreateLink()
        {
            return new CardLink();
        }
    }
}
