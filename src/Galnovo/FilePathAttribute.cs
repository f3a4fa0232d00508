/*
 * Path attribute for files that adds an extensions string to the PathType from PathAttribute.
 * Constructors without a type leave it at PathType.None, and constructors without extensions store
 * an empty string.
 */
namespace Galnovo
{
    public class FilePathAttribute : PathAttribute
    {
        public readonly string extensions = "";

        public FilePathAttribute()
            : this("")
        {
        }

        public FilePathAttribute(string a_extensions)
        {
            extensions = a_extensions;
        }

        public FilePathAttribute(PathType a_type)
            : this(a_type, "")
        {
        }

        public FilePathAttribute(PathType a_type, string a_extensions)
            : base(a_type)
        {
            extensions = a_extensions;
        }
    }
}
