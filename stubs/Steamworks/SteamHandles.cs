// Stand-in for Steamworks.NET's handle structs (AppId_t, SteamAPICall_t, SteamLeaderboard_t, PublishedFileId_t): value wrappers with equality.
using System;

namespace Steamworks
{
    /// <summary>
    /// Unlike Steamworks.NET, these handles give no explicit casts to or from the raw number, so
    /// they are built with the constructor and read through the field.
    /// </summary>
    public struct AppId_t : IEquatable<AppId_t>
    {
        public uint m_AppId;

        public AppId_t(uint a_value)
        {
            m_AppId = a_value;
        }

        public bool Equals(AppId_t a_other) { return m_AppId == a_other.m_AppId; }
        public override bool Equals(object a_other) { return a_other is AppId_t && Equals((AppId_t)a_other); }
        public override int GetHashCode() { return m_AppId.GetHashCode(); }
        public override string ToString() { return m_AppId.ToString(); }
        public static bool operator ==(AppId_t a_x, AppId_t a_y) { return a_x.Equals(a_y); }
        public static bool operator !=(AppId_t a_x, AppId_t a_y) { return !a_x.Equals(a_y); }
    }

    public struct SteamAPICall_t : IEquatable<SteamAPICall_t>
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);

        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong a_value)
        {
            m_SteamAPICall = a_value;
        }

        public bool Equals(SteamAPICall_t a_other) { return m_SteamAPICall == a_other.m_SteamAPICall; }
        public override bool Equals(object a_other) { return a_other is SteamAPICall_t && Equals((SteamAPICall_t)a_other); }
        public override int GetHashCode() { return m_SteamAPICall.GetHashCode(); }
        public override string ToString() { return m_SteamAPICall.ToString(); }
        public static bool operator ==(SteamAPICall_t a_x, SteamAPICall_t a_y) { return a_x.Equals(a_y); }
        public static bool operator !=(SteamAPICall_t a_x, SteamAPICall_t a_y) { return !a_x.Equals(a_y); }
    }

    public struct SteamLeaderboard_t : IEquatable<SteamLeaderboard_t>
    {
        public ulong m_SteamLeaderboard;

        public SteamLeaderboard_t(ulong a_value)
        {
            m_SteamLeaderboard = a_value;
        }

        public bool Equals(SteamLeaderboard_t a_other) { return m_SteamLeaderboard == a_other.m_SteamLeaderboard; }
        public override bool Equals(object a_other) { return a_other is SteamLeaderboard_t && Equals((SteamLeaderboard_t)a_other); }
        public override int GetHashCode() { return m_SteamLeaderboard.GetHashCode(); }
        public override string ToString() { return m_SteamLeaderboard.ToString(); }
        public static bool operator ==(SteamLeaderboard_t a_x, SteamLeaderboard_t a_y) { return a_x.Equals(a_y); }
        public static bool operator !=(SteamLeaderboard_t a_x, SteamLeaderboard_t a_y) { return !a_x.Equals(a_y); }
    }

    public struct PublishedFileId_t : IEquatable<PublishedFileId_t>
    {
        public ulong m_PublishedFileId;

        public PublishedFileId_t(ulong a_value)
        {
            m_PublishedFileId = a_value;
        }

        public bool Equals(PublishedFileId_t a_other) { return m_PublishedFileId == a_other.m_PublishedFileId; }
        public override bool Equals(object a_other) { return a_other is PublishedFileId_t && Equals((PublishedFileId_t)a_other); }
        public override int GetHashCode() { return m_PublishedFileId.GetHashCode(); }
        public override string ToString() { return m_PublishedFileId.ToString(); }
        public static bool operator ==(PublishedFileId_t a_x, PublishedFileId_t a_y) { return a_x.Equals(a_y); }
        public static bool operator !=(PublishedFileId_t a_x, PublishedFileId_t a_y) { return !a_x.Equals(a_y); }
    }
}
