/*
 * Base for Unity property attributes that mark a string as a path, with a PathType choosing its
 * stored form. ValidatePath cuts a path under Application.dataPath down to that form:
 * project-relative from Assets, or relative to the last Resources folder via
 * MakePathRelativeToResourcesFolder. GetLocalizedPath swaps a language folder for the current
 * language.
 */
using UnityEngine;

namespace Galnovo
{
    public abstract class PathAttribute : PropertyAttribute
    {
        public readonly PathType type;

        public PathAttribute() : this(PathType.None) { }
        public PathAttribute(PathType a_type)
        {
            type = a_type;
        }

        /// <summary>
        /// Returns path unchanged when no LocalizationManager instance exists or path is empty.
        /// Otherwise, the first Language name found as "Name/" has every occurrence replaced by the
        /// current language name plus "/".
        /// </summary>
        public static string GetLocalizedPath(string path)
        {
            if (!Singleton<LocalizationManager>.IsInstanced)
                return path;

            if (string.IsNullOrEmpty(path))
                return path;

            var langs = System.Enum.GetNames(typeof(LocalizationManager.Language));
            foreach(string langTag in langs)
            {
                string test = langTag + "/";

                if( path.Contains(test))
                {
                    return path.Replace( test,Singleton<LocalizationManager>.Instance.Current.ToString() + "/");
                }
            }

            return path;
        }

        /// <summary>
        /// On success, a_path becomes the part after the last "Resources/". Example:
        /// "Assets/Resources/UI/icon.png" gives index 7 and start 17, so the result is
        /// "UI/icon.png". The method returns false and leaves a_path as it is when the tag is
        /// missing or ends the path.
        /// </summary>
        public static bool MakePathRelativeToResourcesFolder(ref string a_path)
        {
            int resourcesTagLenth = "Resources/".Length;
            int lastResourcePathIndex = a_path.LastIndexOf("Resources/"); //this can be the resource folder name "Resources/Resources"
            if (lastResourcePathIndex < 0 || lastResourcePathIndex >= a_path.Length - resourcesTagLenth)
                return false; //the last resource path can not be negative, can not be after the end
            int startRelativePath = lastResourcePathIndex + resourcesTagLenth;
            a_path = a_path.Substring(startRelativePath, a_path.Length - startRelativePath);
            return true;
        }

        public bool ValidatePath(ref string a_path)
        {
            if (string.IsNullOrEmpty(a_path))
                return true;

            if ((int)type == (int)PathType.None)
                return true;
            bool ok = true;

            switch (type)
            {
                case PathType.Assets:
                    {
                        // In the editor, Application.dataPath ends in Assets, so dropping those
                        // six characters leaves the project folder prefix. With dataPath
                        // "/P/Assets", "/P/Assets/Tex/a.png" becomes "Assets/Tex/a.png".
                        string concatStr = UnityEngine.Application.dataPath.Substring(0, UnityEngine.Application.dataPath.Length - "Assets".Length);
                        a_path = a_path.Substring(concatStr.Length, a_path.Length - concatStr.Length);
                        break;
                    }
                case PathType.Resources:
                    {
                        // The whole dataPath is stripped, so "/P/Assets/Resources/UI/icon.png"
                        // becomes "/Resources/UI/icon.png" and is then trimmed to "UI/icon.png".
                        // a_path must begin with dataPath, since only its length is removed.
                        string concatStr = UnityEngine.Application.dataPath.Substring(0, UnityEngine.Application.dataPath.Length);
                        a_path = a_path.Substring(concatStr.Length, a_path.Length - concatStr.Length);
                        ok = MakePathRelativeToResourcesFolder(ref a_path);
                        break;
                    }
            }

            return ok;
        }

        public enum PathType
        {
            None,
            Assets,
            Resources,
        }
    }
}
