// Stand-in for UnityEngine.EventSystems' IMoveHandler: called when the object receives a move.
namespace UnityEngine.EventSystems
{
    public interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }
}
