// Stand-in for UnityEngine's Resources: no assets exist here, except text files shipped under data/ (found as TextAssets).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Text assets are looked up under data/ beside the program, trying each listed extension in
    /// turn; every request is already finished when returned.
    /// </summary>
    public static class Resources
    {
        private static readonly string[] s_textExtensions = { ".txt", ".bytes", ".xml", ".json" };

        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest(LoadText(path));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            TextAsset asset = LoadText(path);
            return new ResourceRequest(type.IsInstanceOfType(asset) ? asset : null);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation(null);
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which frees the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        // data/<path>.<ext> beside the program (the build copies data/ there).
        internal static TextAsset LoadText(string path)
        {
            string file = FindIn(AppContext.BaseDirectory, path);
            if (file == null)
            {
                return null;
            }
            TextAsset asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileName(path);
            return asset;
        }

        internal static string FindDataFolder(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "data", path);
            return Directory.Exists(folder) ? folder : null;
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
