// Stand-in for UnityEngine.UI's Dropdown: a Selectable that is submitted and selected; no list is shown.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, ISubmitHandler
    {
        public virtual void OnSubmit(BaseEventData eventData)
        {
        }
    }
}
