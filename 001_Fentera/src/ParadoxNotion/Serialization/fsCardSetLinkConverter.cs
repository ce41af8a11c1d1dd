/*
 * Handles CardSetLink using the shared asset-link format: the base class writes and reads the id
 * and asset GUID, and this class only names the type and creates the empty link.
 */
using System;
using ParadoxNotion.Serialization.FullSerializer;

/// <summary>
/// A converter that serializes CardSetLinks
/// </summary>
namespace ParadoxNotion.Serialization
{
    public class fsCardSetLinkConverter : fsAssetLinkConverter
    {
        public override Type ModelType
        {
            get { return typeof( CardSetLink ); }
        }

        protected override AssetLink CreateLink()
        {
            return new CardSetLink();
        }
    }
}
