// Stand-in for UnityEngine's Resources: no assets exist here, except text files shipped under data/ (found as TextAssets).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_textExtensions = { ".txt", ".bytes", ".xml", ".json" };

        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest(LoadText(path));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation(null);
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        // data/<path>.<ext> beside the program, or in the current folder or one above it.
        internal static TextAsset LoadText(string path)
        {
            string file = FindDataFile(path);
            if (file == null)
            {
                return null;
            }
            TextAsset asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileName(path);
            return asset;
        }

        private static string FindDataFile(string path)
        {
            foreach (string root in DataRoots())
            {
                string found = FindIn(root, path);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal static string FindDataFolder(string path)
        {
            foreach (string root in DataRoots())
            {
                string folder = Path.Combine(root, "data", path);
                if (Directory.Exists(folder))
                {
                    return folder;
                }
            }
            return null;
        }

        private static IEnumerable<string> DataRoots()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo folder = new DirectoryInfo(start); folder != null; folder = folder.Parent)
                {
                    yield return folder.FullName;
                }
            }
        }

        private static string FindIn(string folder, string path)
        {
            foreach (string extension in s_textExtensions)
            {
                string file = Path.Combine(folder, "data", path + extension);
                if (File.Exists(file))
                {
                    return file;
                }
            }
            return null;
        }
    }
}
