// Stand-in for UnityEngine.EventSystems' IEventSystemHandler: the base of the handler interfaces ExecuteEvents dispatches to.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
