// Stand-in for UnityEngine.EventSystems' ISelectHandler: called when the object gains the selection.
namespace UnityEngine.EventSystems
{
    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }
}
