// Stand-in for UnityEngine's Object: names, ids, cloning, destruction, and "a destroyed object equals null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextInstanceId;
        private static readonly MethodInfo s_memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private int m_instanceId = Interlocked.Increment(ref s_nextInstanceId);
        private string m_name = "";
        internal bool m_destroyed;
        internal bool m_dying;

        public string name
        {
            get { return EngineGetName(); }
            set { EngineSetName(value); }
        }

        public HideFlags hideFlags { get; set; }

        internal virtual string EngineGetName()
        {
            return m_name;
        }

        internal virtual void EngineSetName(string value)
        {
            m_name = value;
        }

        public int GetInstanceID()
        {
            return m_instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsDead(this);
            }
            Object otherObject = other as Object;
            return otherObject != null && this == otherObject;
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        internal static bool IsDead(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xDead = IsDead(x);
            bool yDead = IsDead(y);
            if (xDead || yDead)
            {
                return xDead && yDead;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsDead(exists);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = SourceGameObject(original);
            if (source == null)
            {
                return (T)CloneAsset(original);
            }
            return Instantiate(original, source.transform.position, source.transform.rotation, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = SourceGameObject(original);
            if (source == null)
            {
                return (T)CloneAsset(original);
            }
            Dictionary<object, object> map;
            GameObject clone = CloneHierarchy(source, out map);
            Transform sourceTransform = source.transform;
            if (worldPositionStays)
            {
                clone.transform.SetParent(parent, false);
                clone.transform.position = sourceTransform.position;
                clone.transform.rotation = sourceTransform.rotation;
            }
            else
            {
                clone.transform.SetParent(parent, false);
            }
            return Finish(original, clone, map);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject source = SourceGameObject(original);
            if (source == null)
            {
                return (T)CloneAsset(original);
            }
            Dictionary<object, object> map;
            GameObject clone = CloneHierarchy(source, out map);
            clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return Finish(original, clone, map);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsDead(obj))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsDead(obj) || obj.m_dying)
            {
                return;
            }
            obj.EngineDestroy();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject;
            Component component = target as Component;
            if (component != null)
            {
                gameObject = component.gameObject;
            }
            if (IsDead(gameObject))
            {
                return;
            }
            gameObject.transform.root.gameObject.m_scene = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] found = FindObjectsOfType(typeof(T));
            T[] result = new T[found.Length];
            Array.Copy(found, result, found.Length);
            return result;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject gameObject in Engine.GameObjects)
            {
                if (gameObject.m_destroyed || !gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(gameObject))
                {
                    result.Add(gameObject);
                }
                foreach (Component component in gameObject.m_components)
                {
                    if (!component.m_destroyed && type.IsInstanceOfType(component))
                    {
                        result.Add(component);
                    }
                }
            }
            return result.ToArray();
        }

        // Destroys this object now: overridden by GameObject, Component and ScriptableObject.
        internal virtual void EngineDestroy()
        {
            m_destroyed = true;
        }

        private static GameObject SourceGameObject(Object original)
        {
            if (IsDead(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Component component = original as Component;
            return component != null ? component.gameObject : original as GameObject;
        }

        private static T Finish<T>(T original, GameObject clone, Dictionary<object, object> map) where T : Object
        {
            if (clone.activeInHierarchy)
            {
                clone.ActivateTree();
            }
            return (T)map[original];
        }

        private static Object CloneAsset(Object original)
        {
            Object clone = (Object)s_memberwiseClone.Invoke(original, null);
            clone.m_instanceId = Interlocked.Increment(ref s_nextInstanceId);
            clone.m_name = original.name + "(Clone)";
            if (clone is ScriptableObject)
            {
                Engine.SendMessageTo(clone, "Awake");
                Engine.SendMessageTo(clone, "OnEnable");
            }
            return clone;
        }

        // Builds the copy of a hierarchy (not yet registered active): every GameObject and Component gets
        // its clone in the map, then the components' fields are copied with references remapped.
        private static GameObject CloneHierarchy(GameObject source, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject clone = CloneGameObject(source, null, map, sources);
            foreach (Component component in sources)
            {
                ISerializationCallbackReceiver receiver = component as ISerializationCallbackReceiver;
                if (receiver != null)
                {
                    receiver.OnBeforeSerialize();
                }
                Component copy = (Component)map[component];
                CopyFields(component, copy, map);
                receiver = copy as ISerializationCallbackReceiver;
                if (receiver != null)
                {
                    receiver.OnAfterDeserialize();
                }
            }
            return clone;
        }

        private static GameObject CloneGameObject(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> sources)
        {
            string name = parent == null ? source.name + "(Clone)" : source.name;
            GameObject clone = new GameObject(parent, name, source.transform.GetType());
            clone.CopySettingsFrom(source);
            map[source] = clone;
            Transform sourceTransform = source.transform;
            Transform cloneTransform = clone.transform;
            map[sourceTransform] = cloneTransform;
            sources.Add(sourceTransform);
            cloneTransform.CopyLocalFrom(sourceTransform);
            foreach (Component component in source.m_components)
            {
                if (component == sourceTransform || component.m_destroyed)
                {
                    continue;
                }
                Component copy = clone.CreateComponent(component.GetType());
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null)
                {
                    ((Behaviour)copy).m_enabled = behaviour.m_enabled;
                }
                map[component] = copy;
                sources.Add(component);
            }
            for (int i = 0; i < sourceTransform.childCount; i++)
            {
                CloneGameObject(sourceTransform.GetChild(i).gameObject, cloneTransform, map, sources);
            }
            return clone;
        }

        private static void CopyFields(Component source, Component target, Dictionary<object, object> map)
        {
            Assembly engineAssembly = typeof(Object).Assembly;
            for (Type type = source.GetType(); type != null && !IsCoreType(type); type = type.BaseType)
            {
                bool engineType = type.Assembly == engineAssembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized)
                    {
                        continue;
                    }
                    if (!engineType && !IsSerializedField(field))
                    {
                        continue;
                    }
                    field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        // As Unity's serializer: a serialized field of a script is never null: strings are empty,
        // arrays and lists are empty, and [Serializable] classes get an instance, to a depth of 10.
        internal static void FillSerializedFields(object target, int depth = 0)
        {
            Assembly engineAssembly = typeof(Object).Assembly;
            for (Type type = target.GetType(); type != null && type.Assembly != engineAssembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || !IsSerializedField(field) || field.GetValue(target) != null || typeof(Object).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    Type fieldType = field.FieldType;
                    if (fieldType == typeof(string))
                    {
                        field.SetValue(target, "");
                    }
                    else if (fieldType.IsArray)
                    {
                        field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                    }
                    else if (depth < 10 && ((fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>)) || fieldType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null))
                    {
                        object value = Activator.CreateInstance(fieldType, true);
                        FillSerializedFields(value, depth + 1);
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static bool IsCoreType(Type type)
        {
            return type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component)
                || type == typeof(Transform) || type == typeof(Object);
        }

        // Unity keeps (and so copies) public fields and [SerializeField] ones of types it can serialize.
        private static bool IsSerializedField(FieldInfo field)
        {
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            return IsSerializableType(field.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            // Any struct passes this test, unlike Unity, which serializes only its own value types
            // (such as Vector3) and structs marked [Serializable]; so a public field of an
            // unmarked struct is still copied into an instantiated clone here.
            if (type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                // An array of arrays passes here, as a List of Lists does just below, though Unity
                // serializes no nested containers and so would not carry such a field over to a
                // clone.
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(type.GetGenericArguments()[0]);
            }
            return IsCopiedClass(type);
        }

        private static bool IsCopiedClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type)
                && type.Assembly != typeof(object).Assembly && !(type.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
        }

        // Object references into the cloned hierarchy point at the clone; arrays, lists and
        // [Serializable] classes are copied, as Unity's serialization would.
        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value.GetType().IsValueType)
            {
                // A struct's references (as a Navigation's neighbours) are mapped too.
                object box = s_memberwiseClone.Invoke(value, null);
                foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.FieldType.IsPrimitive && !field.FieldType.IsEnum)
                    {
                        field.SetValue(box, CopyValue(field.GetValue(box), map));
                    }
                }
                return box;
            }
            object mapped;
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            if (value is Object)
            {
                return value;
            }
            Type type = value.GetType();
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Array array = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type, list.Count);
                map[value] = copy;
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (IsCopiedClass(type))
            {
                // A new instance keeps what its constructor gives the fields Unity does not
                // serialize (as an event's runtime listeners); the others are copied.
                ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                object copy = constructor != null ? constructor.Invoke(null) : s_memberwiseClone.Invoke(value, null);
                map[value] = copy;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsInitOnly && !field.IsNotSerialized)
                        {
                            field.SetValue(copy, CopyValue(field.GetValue(value), map));
                        }
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
