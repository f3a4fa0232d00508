// Stand-in for UnityEngine.UI's Selectable: interactable state, selection events, and neighbours found by its Navigation.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
    {
        private static readonly List<Selectable> s_selectables = new List<Selectable>();

        [SerializeField]
        private Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
        [SerializeField]
        private bool m_Interactable = true;

        public Navigation navigation
        {
            get { return m_Navigation; }
            set { m_Navigation = value; }
        }

        /// <summary>
        /// Unity's setter also clears the event system's selection when this object is selected and
        /// becomes non-interactable, but this stub only stores the flag.
        /// </summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// Unity also returns false when a parent CanvasGroup blocks interaction, but this stub
        /// checks only the flag.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return FindNeighbour(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left);
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return FindNeighbour(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right);
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return FindNeighbour(m_Navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return FindNeighbour(m_Navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down);
        }

        // Moves the event system's selection to the neighbour in the move's direction, if there is one.
        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    next = FindSelectableOnLeft();
                    break;
                case MoveDirection.Right:
                    next = FindSelectableOnRight();
                    break;
                case MoveDirection.Up:
                    next = FindSelectableOnUp();
                    break;
                case MoveDirection.Down:
                    next = FindSelectableOnDown();
                    break;
            }
            if (next != null && next.IsActive())
            {
                eventData.selectedObject = next.gameObject;
            }
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_selectables.Add(this);
        }

        protected override void OnDisable()
        {
            s_selectables.Remove(this);
            base.OnDisable();
        }

        // Explicit navigation answers the set neighbour; an automatic axis answers the nearest
        // active, interactable Selectable lying in that direction.
        private Selectable FindNeighbour(Selectable explicitNeighbour, Navigation.Mode axis, Vector3 direction)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return explicitNeighbour;
            }
            if ((m_Navigation.mode & axis) == 0)
            {
                return null;
            }
            // Unity turns the direction by this transform's rotation and picks the candidate with
            // the highest dot product divided by squared distance, which favours candidates in
            // line with the direction; this stub instead takes the nearest centre in that
            // half-space.
            Vector3 origin = transform.position;
            Selectable best = null;
            float bestDistance = float.MaxValue;
            foreach (Selectable other in s_selectables)
            {
                if (other == this || !other.IsInteractable() || other.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                Vector3 offset = other.transform.position - origin;
                if (Vector3.Dot(offset, direction) <= 0f)
                {
                    continue;
                }
                float distance = offset.sqrMagnitude;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = other;
                }
            }
            return best;
        }
    }
}
