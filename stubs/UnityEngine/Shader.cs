// Stand-in for UnityEngine's Shader: no shaders ship here, so Find finds none.
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return null;
        }
    }
}
