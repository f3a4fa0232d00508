// Stand-in for UnityEngine's ScriptableObject: a data object, created in code (no asset files here).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            FillSerializedFields(instance);
            Engine.SendMessageTo(instance, "Awake");
            Engine.SendMessageTo(instance, "OnEnable");
            return instance;
        }

        internal override void EngineDestroy()
        {
            if (m_dying)
            {
                return;
            }
            m_dying = true;
            Engine.SendMessageTo(this, "OnDisable");
            Engine.SendMessageTo(this, "OnDestroy");
            m_destroyed = true;
        }
    }
}
