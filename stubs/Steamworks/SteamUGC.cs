// Stand-in for Steamworks.NET's SteamUGC: the local user's subscribed workshop items are the numbered folders in <persistentDataPath>/Steam/workshop.
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    public static class SteamUGC
    {
        private const string k_folder = "workshop";

        public static uint GetNumSubscribedItems()
        {
            return (uint)GetItems().Count;
        }

        public static uint GetSubscribedItems(PublishedFileId_t[] a_pvecPublishedFileID, uint a_cMaxEntries)
        {
            List<PublishedFileId_t> items = GetItems();
            uint count = (uint)Math.Min(Math.Min(items.Count, a_cMaxEntries), a_pvecPublishedFileID == null ? 0 : a_pvecPublishedFileID.Length);
            for (int i = 0; i < count; ++i)
            {
                a_pvecPublishedFileID[i] = items[i];
            }
            return count;
        }

        public static uint GetItemState(PublishedFileId_t a_nPublishedFileID)
        {
            // Any numbered folder counts as subscribed and installed, and no download or update
            // state is ever reported, unlike Steam, which can also flag items as needing an
            // update, downloading or pending download.
            return Directory.Exists(GetItemPath(a_nPublishedFileID))
                ? (uint)(EItemState.k_EItemStateSubscribed | EItemState.k_EItemStateInstalled)
                : (uint)EItemState.k_EItemStateNone;
        }

        public static bool GetItemInstallInfo(PublishedFileId_t a_nPublishedFileID, out ulong a_punSizeOnDisk, out string a_pchFolder, uint a_cchFolderSize, out uint a_punTimeStamp)
        {
            a_punSizeOnDisk = 0;
            a_pchFolder = null;
            a_punTimeStamp = 0;
            var folder = new DirectoryInfo(GetItemPath(a_nPublishedFileID));
            if (!folder.Exists || folder.FullName.Length >= a_cchFolderSize)
            {
                return false;
            }
            DateTime newest = folder.LastWriteTimeUtc;
            foreach (FileInfo file in folder.GetFiles("*", SearchOption.AllDirectories))
            {
                a_punSizeOnDisk += (ulong)file.Length;
                if (file.LastWriteTimeUtc > newest)
                {
                    newest = file.LastWriteTimeUtc;
                }
            }
            a_pchFolder = folder.FullName;
            a_punTimeStamp = (uint)new DateTimeOffset(newest).ToUnixTimeSeconds();
            return true;
        }

        private static string GetItemPath(PublishedFileId_t a_item)
        {
            return LocalSteamStore.GetPathUnder(k_folder, a_item.m_PublishedFileId.ToString());
        }

        private static List<PublishedFileId_t> GetItems()
        {
            var items = new List<PublishedFileId_t>();
            string root = Path.Combine(LocalSteamStore.RootPath, k_folder);
            if (Directory.Exists(root))
            {
                foreach (string dir in Directory.GetDirectories(root))
                {
                    ulong id;
                    if (ulong.TryParse(Path.GetFileName(dir), out id))
                    {
                        items.Add(new PublishedFileId_t(id));
                    }
                }
            }
            items.Sort((a, b) => a.m_PublishedFileId.CompareTo(b.m_PublishedFileId));
            return items;
        }
    }
}
