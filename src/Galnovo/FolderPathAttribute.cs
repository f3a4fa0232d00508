/*
 * Path attribute for folders; without a type argument it keeps PathType.None.
 */
namespace Galnovo
{
    public class FolderPathAttribute : PathAttribute
    {
        public FolderPathAttribute() { }
        public FolderPathAttribute(PathType a_type) : base(a_type) { }
    }
}
