/*
 * Keeps one linked list of callbacks for each update mode and runs a chosen list on demand.
 * CreateCustomUpdate wraps a callable in a handle that carries one prebuilt node per mode.
 * RegisterCustomUpdate appends that handle's nodes to the lists of the modes the callable reports,
 * and UnregisterCustomUpdate takes them back out. CallCustomUpdates walks one list and calls the
 * matching method on each callable. Callers must create a handle once, then pair each register
 * with one unregister on that same handle.
 */
using System.Collections.Generic;

namespace Galnovo
{
    public partial class CustomUpdateManager
    {
        public enum UpdateMode
        {
            DEFAULT,
            FIXED,
            LATE,
        }

        public interface ICustomUpdate
        {
            bool HasCustomUpdate(UpdateMode mode);

            void CustomUpdate();
            void CustomFixedUpdate();
            void CustomLateUpdate();
        }

        /// <summary>
        /// The array field initializer runs before this body, so the array already exists here.
        /// Each slot gets an empty list, so registering and calling never see a null list.
        /// </summary>
        public CustomUpdateManager()
        {
            for (int i = 0; i < m_customUpdates.Length; i++)
            {
                m_customUpdates[i] = new LinkedList<CustomUpdatable>();
            }
        }

        /// <summary>
        /// The nodes are built once here and are not attached to any list. Every later register and
        /// unregister reuses them, so neither call allocates.
        /// </summary>
        public ICustomUpdateHandle CreateCustomUpdate(ICustomUpdate callable)
        {
            return new CustomUpdateHandle(new CustomUpdatable(callable));
        }

        public void RegisterCustomUpdate(ICustomUpdateHandle handle)
        {
            // Only handles made by CreateCustomUpdate pass this cast; any other
            // ICustomUpdateHandle implementation throws InvalidCastException.
            CustomUpdateHandle updater = (CustomUpdateHandle)handle;

            for (int i = 0; i < m_customUpdates.Length; i++)
            {
                // Only the modes the callable reports get its node. Registering the same handle
                // twice without unregistering throws, because LinkedList.AddLast rejects a node
                // that already belongs to a list.
                if (updater.m_updatable.m_callable.HasCustomUpdate((UpdateMode)i))
                {
                    m_customUpdates[i].AddLast(updater.m_nodes[i]);
                }
            }

            updater.m_isRegistered = true;
        }

        public void UnregisterCustomUpdate(ICustomUpdateHandle handle)
        {
            CustomUpdateHandle updater = (CustomUpdateHandle)handle;

            for (int i = 0; i < m_customUpdates.Length; i++)
            {
                // HasCustomUpdate must give the same answers it gave at registration.
                // LinkedList.Remove throws for a node that is not in that list, and a node skipped
                // here would go on being called.
                if (updater.m_updatable.m_callable.HasCustomUpdate((UpdateMode)i))
                {
                    m_customUpdates[i].Remove(updater.m_nodes[i]);
                }
            }

            updater.m_isRegistered = false;
        }

        public void CallCustomUpdates(UpdateMode mode)
        {
            // Callbacks run in registration order, since registration appends. The next node is
            // read before the call, so a callback may unregister itself.
            for (LinkedListNode<CustomUpdatable> it = m_customUpdates[(int)mode].First, next; it != null; it = next)
            {
                next = it.Next;
                // The mode is fixed for the whole walk; DEFAULT reaches CustomUpdate through the
                // default branch.
                switch (mode)
                {
                    case UpdateMode.FIXED:
                        it.Value.m_callable.CustomFixedUpdate();
                        break;
                    case UpdateMode.LATE:
                        it.Value.m_callable.CustomLateUpdate();
                        break;
                    default:
                        it.Value.m_callable.CustomUpdate();
                        break;
                }
            }
        }

        private string GetProfilingName(UpdateMode mode)
        {
            switch (mode)
            {
                case UpdateMode.DEFAULT: return "CustomUpdateManager.CallCustomUpdates(Default)";
                case UpdateMode.LATE: return "CustomUpdateManager.CallCustomUpdates(Late)";
                case UpdateMode.FIXED: return "CustomUpdateManager.CallCustomUpdates(Fixed)";
            }
            return null;
        }

        /// <summary>
        /// One list per UpdateMode value, indexed by the enum's integer value, so the members must
        /// stay numbered 0 up to the count minus one (here 0, 1, 2).
        /// </summary>
        private LinkedList<CustomUpdatable>[] m_customUpdates = new LinkedList<CustomUpdatable>[System.Enum.GetValues(typeof(UpdateMode)).Length];

        private class CustomUpdatable
        {
            public CustomUpdatable(ICustomUpdate callable)
            {
                m_callable = callable;
            }

            public ICustomUpdate m_callable;
        };

        private class CustomUpdateHandle : ICustomUpdateHandle
        {
            public CustomUpdateHandle(CustomUpdatable updatable)
            {
                // One node per update mode, since a node can sit in only one list.
                m_updatable = updatable;
                m_nodes = new LinkedListNode<CustomUpdatable>[System.Enum.GetValues(typeof(UpdateMode)).Length];
                for (int i = 0; i < m_nodes.Length; i++)
                {
                    m_nodes[i] = new LinkedListNode<CustomUpdatable>(updatable);
                }
                m_isRegistered = false;
            }

            public CustomUpdatable m_updatable;
            public LinkedListNode<CustomUpdatable>[] m_nodes;
            public bool m_isRegistered;
        }
    }
}
