using System;
using Fentera.Data;
using NodeCanvas.Framework;
using UnityEngine;

namespace Fentera.Platform.Models
{
	/// <summary>
	/// A representation of "Downloadable Content"(as far as the game cares, "Unlockables") 
	/// </summary>
    [Serializable]
	public class PlatformAdditionalContent
	{
        /// <summary>
        /// DLCAppId on Steam
        /// </summary>
        public int SteamDLCAppID = 0;

        /// <summary>
        /// DLCAppId on GOG
        /// </summary>
        public int GOGDLCAppID = 0;

        /// <summary>
        /// EntitlementId on PS4
        /// </summary>
        public string PS4EntitlementID = null;

        /// <summary>
        /// ContentID on XBoxOne 
        /// </summary>
        public string XBoxContentID = null;
	}
}
