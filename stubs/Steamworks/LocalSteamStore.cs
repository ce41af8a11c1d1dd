// Stand-in for the Steam client's user data: achievements and leaderboards of the one local user, kept in <persistentDataPath>/Steam/userstats.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Steamworks
{
    internal sealed class LocalUserStats
    {
        public Dictionary<string, long> Achievements { get; set; } = new Dictionary<string, long>();
        public List<LocalLeaderboard> Leaderboards { get; set; } = new List<LocalLeaderboard>();
    }

    internal sealed class LocalLeaderboard
    {
        public string Name { get; set; }
        public bool HasScore { get; set; }
        public int Score { get; set; }
        public int[] Details { get; set; }
    }

    internal static class LocalSteamStore
    {
        private const string k_statsFile = "userstats.json";

        private static LocalUserStats s_stats;
        private static string s_loadedFrom;

        public static string RootPath
        {
            get { return Path.Combine(Application.persistentDataPath, "Steam"); }
        }

        public static LocalUserStats Stats
        {
            get
            {
                if (s_stats == null || s_loadedFrom != StatsPath)
                {
                    Load();
                }
                return s_stats;
            }
        }

        private static string StatsPath
        {
            get { return Path.Combine(RootPath, k_statsFile); }
        }

        public static void Load()
        {
            string path = StatsPath;
            s_loadedFrom = path;
            s_stats = File.Exists(path) ? JsonSerializer.Deserialize<LocalUserStats>(File.ReadAllText(path)) : null;
            if (s_stats == null)
            {
                s_stats = new LocalUserStats();
            }
        }

        public static void Save()
        {
            LocalUserStats stats = Stats;
            Directory.CreateDirectory(RootPath);
            File.WriteAllText(StatsPath, JsonSerializer.Serialize(stats, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static string GetPathUnder(string a_folder, string a_name)
        {
            string folder = Path.GetFullPath(Path.Combine(RootPath, a_folder));
            string path = Path.GetFullPath(Path.Combine(folder, a_name));
            if (!path.StartsWith(folder + Path.DirectorySeparatorChar, System.StringComparison.Ordinal))
            {
                throw new System.ArgumentException("Path leaves the store: " + a_name);
            }
            return path;
        }
    }
}
