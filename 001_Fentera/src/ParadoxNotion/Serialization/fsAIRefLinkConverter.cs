/*
 * Handles AIRefLink using the shared asset-link format: the base class writes and reads the id and
 * asset GUID, and this class only names the type and creates the empty link.
 */
using System;
using ParadoxNotion.Serialization.FullSerializer;

/// <summary>
/// A converter that serializes AIRefLink
/// </summary>
namespace ParadoxNotion.Serialization
{
    public class fsAIRefLinkConverter : fsAssetLinkConverter
    {
        public override Type ModelType
        {
            get { return typeof( AIRefLink ); }
        }

        protected override AssetLink CreateLink()
        {
            return new AIRefLink();
        }
    }
}
