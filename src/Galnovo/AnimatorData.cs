using System;
using UnityEngine;

namespace Galnovo
{
    /// <summary>
    /// Base types for the typed parameters and states of an AnimatorHandle. A subclass declares
    /// public static fields of its own type, one per animator parameter or state, and each value
    /// is the Animator hash of its name.
    /// </summary>
    public static class AnimatorData
    {
        [Serializable]
        public abstract class Item : AEnum
        {
            protected Item(string name) : base(Animator.StringToHash(name))
            {
            }

            public int NameHash
            {
                get { return Value; }
            }

            protected override Mode GetMode()
            {
                return Mode.UNIQUE;
            }
        }

        [Serializable]
        public class FloatParam : Item
        {
            public FloatParam(string name) : base(name)
            {
            }
        }

        [Serializable]
        public class IntegerParam : Item
        {
            public IntegerParam(string name) : base(name)
            {
            }
        }

        [Serializable]
        public class BoolParam : Item
        {
            public BoolParam(string name) : base(name)
            {
            }
        }

        [Serializable]
        public class TriggerParam : Item
        {
            public TriggerParam(string name) : base(name)
            {
            }
        }

        [Serializable]
        public class State : Item
        {
            public State(string name) : base(name)
            {
            }
        }
    }
}
