// Stand-in for UnityEngine.UI's Dropdown: a Selectable that is submitted and selected; no list is shown.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, ISubmitHandler
    {
        protected Dropdown()
        {
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
        }
    }
}
