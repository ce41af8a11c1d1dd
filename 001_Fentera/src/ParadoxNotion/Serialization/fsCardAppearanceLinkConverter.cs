/*
 * Handles CardAppearanceLink using the shared asset-link format: the base class writes and reads
 * the id and asset GUID, and this class only names the type and creates the empty link.
 */
using System;
using ParadoxNotion.Serialization.FullSerializer;


/// <summary>
/// A converter that serializes CardAppearanceLinks
/// </summary>
namespace ParadoxNotion.Serialization
{
    public class fsCardAppearanceLinkConverter : fsAssetLinkConverter
    {
        public override Type ModelType
        {
            get { return typeof( CardAppearanceLink ); }
        }

        protected override AssetLink CreateLink()
        {
            return new CardAppearanceLink();
        }
    }
}
