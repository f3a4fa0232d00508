// Stand-in for UnityEngine's Light: a behaviour that can be switched off; nothing is lit.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }
}
