// Stand-in for UnityEngine.EventSystems' IDeselectHandler: called when the object loses the selection.
namespace UnityEngine.EventSystems
{
    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }
}
