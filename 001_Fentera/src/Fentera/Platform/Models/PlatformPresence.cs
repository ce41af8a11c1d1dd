using System;
using System.Collections.Generic;

namespace Fentera.Platform.Models
{
    /// <summary>
    /// A "Rich Presence" status shown to the player's friends on the platform while a challenge is
    /// running.
    /// </summary>
    [Serializable]
    public class PlatformPresence
    {
        /// <summary>
        /// The status text; when it has no key the challenge title is shown instead.
        /// </summary>
        public StringLink String = new StringLink();

        /// <summary>
        /// The localised status text keyed by platform language code, filled in before the
        /// presence is set.
        /// </summary>
        [NonSerialized]
        public Dictionary<string, string> PresenceMessages = new Dictionary<string, string>();

        /// <summary>
        /// The platform language code of the game's current language, for example "pt-BR".
        /// </summary>
        [NonSerialized]
        public string LanguageCodePs4 = "en";
    }
}
