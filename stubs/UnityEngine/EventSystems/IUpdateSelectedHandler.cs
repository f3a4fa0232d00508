// Stand-in for UnityEngine.EventSystems' IUpdateSelectedHandler: called when the object is selected, once a frame.
namespace UnityEngine.EventSystems
{
    public interface IUpdateSelectedHandler : IEventSystemHandler
    {
        void OnUpdateSelected(BaseEventData eventData);
    }
}
