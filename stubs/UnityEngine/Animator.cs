// Stand-in for UnityEngine's Animator: keeps its parameters; no clips are played, so no state is entered and no animation event fires.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_integers = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();

        public float speed = 1.0f;
        public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;
        public RuntimeAnimatorController runtimeAnimatorController;

        // The base layer only; no controller adds others.
        public int layerCount
        {
            get
            {
                return 1;
            }
        }

        public static int StringToHash(string name)
        {
            // FNV-1a over the UTF-8 bytes: the same name gives the same hash in every run.
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                hash ^= b;
                hash *= 16777619;
            }
            return (int)hash;
        }

        public float GetFloat(int id)
        {
            float value;
            m_floats.TryGetValue(id, out value);
            return value;
        }

        public void SetFloat(int id, float value)
        {
            m_floats[id] = value;
        }

        public int GetInteger(int id)
        {
            int value;
            m_integers.TryGetValue(id, out value);
            return value;
        }

        public void SetInteger(int id, int value)
        {
            m_integers[id] = value;
        }

        public bool GetBool(int id)
        {
            bool value;
            m_bools.TryGetValue(id, out value);
            return value;
        }

        public void SetBool(int id, bool value)
        {
            m_bools[id] = value;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        // A trigger is a bool that stays set until it is reset (no transition consumes it here).
        public void SetTrigger(int id)
        {
            m_bools[id] = true;
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void ResetTrigger(int id)
        {
            m_bools[id] = false;
        }

        public void ResetTrigger(string name)
        {
            ResetTrigger(StringToHash(name));
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new AnimatorClipInfo[0];
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            return new T[0];
        }
    }
}
