// Stand-in for UnityEngine.EventSystems' ISubmitHandler: called when the object is submitted.
namespace UnityEngine.EventSystems
{
    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }
}
