// Stand-in for UnityEngine.EventSystems' ICancelHandler: called when the object is cancelled.
namespace UnityEngine.EventSystems
{
    public interface ICancelHandler : IEventSystemHandler
    {
        void OnCancel(BaseEventData eventData);
    }
}
