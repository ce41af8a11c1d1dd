// Stand-in for Steamworks.NET's SteamRemoteStorage: cloud files of the local user kept in <persistentDataPath>/Steam/remote.
using System;
using System.IO;

namespace Steamworks
{
    public static class SteamRemoteStorage
    {
        private const string k_folder = "remote";

        public static bool FileExists(string a_pchFile)
        {
            return File.Exists(LocalSteamStore.GetPathUnder(k_folder, a_pchFile));
        }

        public static int GetFileSize(string a_pchFile)
        {
            var info = new FileInfo(LocalSteamStore.GetPathUnder(k_folder, a_pchFile));
            return info.Exists ? (int)info.Length : 0;
        }

        public static int FileRead(string a_pchFile, byte[] a_pvData, int a_cubDataToRead)
        {
            string path = LocalSteamStore.GetPathUnder(k_folder, a_pchFile);
            if (!File.Exists(path) || a_pvData == null)
            {
                return 0;
            }
            byte[] data = File.ReadAllBytes(path);
            int count = Math.Min(Math.Min(data.Length, a_cubDataToRead), a_pvData.Length);
            Array.Copy(data, a_pvData, count);
            return count;
        }

        public static bool FileWrite(string a_pchFile, byte[] a_pvData, int a_cubData)
        {
            if (a_pvData == null || a_cubData < 0 || a_cubData > a_pvData.Length)
            {
                return false;
            }
            string path = LocalSteamStore.GetPathUnder(k_folder, a_pchFile);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                stream.Write(a_pvData, 0, a_cubData);
            }
            return true;
        }

        public static bool FileDelete(string a_pchFile)
        {
            string path = LocalSteamStore.GetPathUnder(k_folder, a_pchFile);
            if (!File.Exists(path))
            {
                return false;
            }
            File.Delete(path);
            return true;
        }
    }
}
