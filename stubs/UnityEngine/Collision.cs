// Stand-in for UnityEngine's Collision: what OnCollisionEnter/Stay receive; built by whoever reports the contact.
namespace UnityEngine
{
    public class Collision
    {
        private readonly ContactPoint[] m_contacts;

        public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
            m_contacts = contacts;
        }

        public Collider collider { get; private set; }
        public Vector3 relativeVelocity { get; private set; }

        public GameObject gameObject
        {
            // Always the collider's object in this stub; Unity gives the attached rigidbody's
            // object when the collider has one.
            get { return collider != null ? collider.gameObject : null; }
        }

        public int contactCount
        {
            get { return m_contacts.Length; }
        }

        public ContactPoint[] contacts
        {
            get { return (ContactPoint[])m_contacts.Clone(); }
        }

        public ContactPoint GetContact(int index)
        {
            return m_contacts[index];
        }
    }
}
