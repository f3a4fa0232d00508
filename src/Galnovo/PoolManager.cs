/*
 * Keeps free lists of reusable objects, one pool per concrete type, all guarded by the single
 * s_lock. A pool is a lazily created Pool<T_OBJECT> singleton whose constructor registers it in
 * s_pools under its type. Typed calls reach a pool through the static Instance; type-based calls
 * go through s_pools and create the pool by reflection if needed. Acquire pops the most recently
 * released object or constructs a new one, and release calls Reset and pushes the object back.
 * Release looks the pool up by the object's runtime type without creating one, so an object whose
 * type never had a pool is only logged.
 */
using System.Collections.Generic;

namespace Galnovo
{
    public static class PoolManager
    {
        //-----------------------------------------------------------------------------
        public interface IObject
        {
            /// <summary>
            /// Called on every new instance and on every release, so an object handed out is in its
            /// reset state whether it is new or reused.
            /// </summary>
            void Reset();
        }
        //-----------------------------------------------------------------------------
        public interface IPool
        {
            /// <summary>
            /// The non-generic face of a pool lets pools of different element types share the
            /// s_pools map and be reached from a runtime Type.
            /// </summary>
            T Acquire<T>() where T : class, IObject, new();
            T AcquireNoLock<T>() where T : class, IObject, new();
            T AcquireNoLockNoExpand<T>() where T : class, IObject, new();
            T Acquire<T>(System.Type type) where T : class, IObject;
            void Release<T>(ref T obj) where T : class, IObject;
            void Release<T>(T obj) where T : class, IObject;
            void ReleaseNoLock<T>(T obj) where T : class, IObject;
            void ReleaseNoLockNoCheck<T>(T obj) where T : class, IObject;
            void Reserve<T>(int size) where T : class, IObject, new();
            void Clear();
        }
        //-----------------------------------------------------------------------------
        private static object s_lock = new object();
        //-----------------------------------------------------------------------------
        // PUBLIC FUNCS
        //-----------------------------------------------------------------------------
        public static Pool<T> FindPool<T>() where T : class, IObject, new()
        {
            Pool<T> pool = null;
            lock (s_lock)
            {
                // Pool<T>.Instance may construct the pool, and the lock keeps two threads from
                // both constructing and registering one.
                pool = FindPoolNoLock<T>();
            }
            return pool;
        }
        //-----------------------------------------------------------------------------
        public static IPool FindPool<T>(System.Type type) where T : class, IObject
        {
            IPool pool = null;
            lock (s_lock)
            {
                pool = FindPoolNoLock<T>(type);
            }
            return pool;
        }
        //-----------------------------------------------------------------------------
        private static Pool<T> FindPoolNoLock<T>() where T : class, IObject, new()
        {
            return Pool<T>.Instance;
        }
        //-----------------------------------------------------------------------------
        private static IPool FindPoolNoLock<T>(System.Type type) where T : class, IObject
        {
            // Reuses a registered pool, or else builds Pool<type> by reflection. The nonPublic
            // flag is needed because the constructor is protected, and that constructor registers
            // the new pool in s_pools. A type that is not a class implementing IObject with a
            // parameterless constructor makes MakeGenericType throw.
            IPool pool = FindPoolNoLockNoCreate<T>(type);
            if (pool == null)
            {
                // Find matching generic creator
                pool = System.Activator.CreateInstance(typeof(Pool<>).MakeGenericType(type), true) as IPool;
            }
            return pool;
        }
        //-----------------------------------------------------------------------------
        private static IPool FindPoolNoLockNoCreate<T>(System.Type type) where T : class, IObject
        {
            IPool ret = null;
            s_pools.TryGetValue(type, out ret);
            return ret;
        }
        //-----------------------------------------------------------------------------
        private static IPool FindPoolNoCreate<T>(System.Type type) where T : class, IObject
        {
            IPool ret = null;
            lock (s_lock)
            {
                s_pools.TryGetValue(type, out ret);
            }
            return ret;
        }
        public static T Acquire<T>() where T : class, IObject, new()
        {
            return FindPool<T>().Acquire<T>();
        }
        public static T Acquire<T>(System.Type type) where T : class, IObject
        {
            return FindPool<T>(type).Acquire<T>(type);
        }
        public static void Release<T>(T obj) where T : class, IObject
        {
            // The ref overload nulls only this local copy; the caller's variable keeps its
            // reference.
            Release(ref obj);
        }
        public static void Release<T>(ref T obj) where T : class, IObject
        {
            // Null is ignored. The pool is chosen by runtime type, so an AList<int> released as an
            // IObject still reaches the AList<int> pool.
            if (obj != null)
            {
                System.Type type = obj.GetType();
                // Looks up without creating, so only objects of a type that already has a pool are
                // taken back.
                IPool pool = FindPoolNoCreate<T>(type);
                if (pool != null)
                {
                    pool.Release(ref obj);
                }
                else
                {
                    // Such an object is neither reset nor kept.
                    Log.Error($"PoolManager: {type.FullName} was released but was not pooled in the first place");
                }
            }
        }
        //-----------------------------------------------------------------------------
        public static void Reserve<T>(int size, System.Type type = null) where T : class, IObject, new()
        {
            // The type argument is not used; the pool is always the one for T.
            FindPool<T>().Reserve<T>(size);
        }
        //-----------------------------------------------------------------------------
        //! This doesn't destroy the instances that currently are in the pool
        //! it simply "forgets" about them
        public static void Clear<T>(System.Type type) where T : class, IObject
        {
            // Objects already handed out can still be released into the emptied pool afterwards,
            // since the pool stays registered.
            FindPool<T>(type).Clear();
        }
        //-----------------------------------------------------------------------------
        //! This doesn't destroy the instances that currently are in the pool
        //! it simply "forgets" about them
        public static void Clear<T>() where T : class, IObject, new()
        {
            FindPool<T>().Clear();
        }
        //-----------------------------------------------------------------------------
        public static AList<T> AcquireListWithCapacity<T>(int capacity, bool prefill = false) where T : class, IObject, new()
        {
            lock (s_lock)
            {
                // Holds s_lock for the whole call and uses the NoLock variants inside. The list
                // comes from the AList<T> pool and starts empty, since pooled lists and new lists
                // are both reset.
                AList<T> ret = FindPoolNoLock<AList<T>>().AcquireNoLock<AList<T>>();

                // Capacity only grows: a pooled list with capacity 16 asked for 8 keeps 16.
                if (ret.Capacity < capacity)
                {
                    ret.Capacity = capacity;
                }

                if (prefill)
                {
                    Pool<T> pool = FindPoolNoLock<T>();

                    // Reserve makes sure at least capacity free objects exist, so the no-expand
                    // pops below cannot run out. With 3 free and capacity 5, Reserve creates 2 and
                    // the loop takes all 5, leaving the pool empty. Reserve takes s_lock again on
                    // this thread.
                    pool.Reserve<T>(capacity);

                    for (int j = 0; j < capacity; j++)
                    {
                        T instance = pool.AcquireNoLockNoExpand<T>();
                        ret.Add(instance);
                    }
                }

                return ret;
            }
        }
        //-----------------------------------------------------------------------------
        public static AList<T> AcquireListWithCapacity<T>(int capacity)
        {
            // Same as above without prefill, which lets T be any type because only the list is
            // pooled.
            lock (s_lock)
            {
                AList<T> ret = FindPoolNoLock<AList<T>>().AcquireNoLock<AList<T>>();
                if (ret.Capacity < capacity)
                {
                    ret.Capacity = capacity;
                }
                return ret;
            }
        }
        //-----------------------------------------------------------------------------
        public static void ReleaseListAndContent<T>(AList<T> list) where T : class, IObject, new()
        {
            lock (s_lock)
            {
                // Elements go back to the pool chosen by the static T, not by each element's
                // runtime type as in Release. They are returned before the list itself, whose
                // Reset clears it, so the list still holds them while it is walked. A null element
                // throws at its Reset after earlier elements were already pooled.
                Pool<T> pool = FindPoolNoLock<T>();
                foreach (T obj in list)
                {
                    pool.ReleaseNoLockNoCheck<T>(obj);
                }

                Pool<AList<T>> listPool = FindPoolNoLock<AList<T>>();
                listPool.ReleaseNoLockNoCheck<AList<T>>(list);
            }
        }
        //-----------------------------------------------------------------------------
        // PRIVATE MEMBERS
        //-----------------------------------------------------------------------------
        private static Dictionary<System.Type, IPool> s_pools = new Dictionary<System.Type, IPool>();
        //-----------------------------------------------------------------------------
        // fully generic object that is pooled 
        public class Pool<T_OBJECT> : IPool where T_OBJECT : class, IObject, new()
        {
            /// <summary>
            /// Statics are per closed generic type, so each T_OBJECT has its own instance, free
            /// list and type.
            /// </summary>
            static Pool<T_OBJECT> s_instance = null;
            public static Pool<T_OBJECT> Instance
            {
                get
                {
                    // Lazily constructs the pool, whose constructor also stores itself here; the
                    // callers in this file reach it under s_lock.
                    return s_instance ?? ( ( s_instance = new Pool<T_OBJECT>() ) );
                }
            }
            //-----------------------------------------------------------------------------
            // PUBLIC FUNCTIONS
            //-----------------------------------------------------------------------------
            public T Acquire<T>() where T : class, IObject, new()
            {
                T ret = null;
                lock (s_lock)
                { 
                    ret = AcquireNoLock<T>();
                }
                return ret;
            }
            //-----------------------------------------------------------------------------
            public T Acquire<T>(System.Type type) where T : class, IObject
            {
                T ret = null;
                lock (s_lock)
                {
                    ret = AcquireNoLock<T>(type);
                }
                return ret;
            }
            //-----------------------------------------------------------------------------
            public T AcquireNoLock<T>() where T : class, IObject, new()
            {
                T ret = null;

                // Last in, first out: the most recently released object is handed out first, and
                // an empty list falls back to construction.
                if (s_list.Count > 0)
                {
                    ret = AcquireNoLockNoExpand<T>();
                }
                else
                {
                    ret = CreateObject<T>();
                }

                return ret;
            }
            //-----------------------------------------------------------------------------
            public T AcquireNoLockNoExpand<T>() where T : class, IObject, new()
            {
                // The caller must know the list is not empty; on an empty list the index -1
                // throws.
                T ret = s_list[s_list.Count - 1] as T;
                s_list.RemoveAt(s_list.Count - 1);
                return ret;
            }
            //-----------------------------------------------------------------------------
            private T AcquireNoLock<T>(System.Type type) where T : class, IObject
            {
                T ret = null;

                if (s_list.Count > 0)
                {
                    ret = s_list[s_list.Count - 1] as T;
                    s_list.RemoveAt(s_list.Count - 1);
                }
                else
                {
                    // Builds from the pool's own s_type; the type argument is ignored.
                    ret = CreateObject<T>(type) as T;
                }

                return ret;
            }
            //-----------------------------------------------------------------------------
            public void Release<T>(ref T obj) where T : class, IObject
            {
                lock (s_lock)
                {
                    ReleaseNoLock(obj);
                }
                // Clears the caller's reference after the object is pooled.
                obj = null;
            }
            //-----------------------------------------------------------------------------
            public void Release<T>(T obj) where T : class, IObject
            {
                Release(ref obj);
            }
            //-----------------------------------------------------------------------------
            public void ReleaseNoLock<T>(T obj) where T : class, IObject
            {
                // Each object must be released only once. A second push is not detected, and after
                // one, two Acquire calls would return the same instance.
                ReleaseNoLockNoCheck(obj);
            }
            //-----------------------------------------------------------------------------
            public void ReleaseNoLockNoCheck<T>(T obj) where T : class, IObject
            {
                // Reset runs before the object is stored, so pooled objects wait in their reset
                // state.
                obj.Reset();
                s_list.Add(obj);
            }
            //-----------------------------------------------------------------------------
            public void Reserve<T>(int size) where T : class, IObject, new()
            {
                lock (s_lock)
                {
                    // Tops the free list up to size objects and never trims it: with 2 free,
                    // Reserve(5) constructs 3, and with 7 free it does nothing. Setting Capacity
                    // first avoids repeated regrowth, and is allowed because size exceeds Count
                    // here.
                    if (s_list.Count < size)
                    {
                        s_list.Capacity = size;
                        while(s_list.Count < size)
                        {
                            s_list.Add(CreateObject<T>());
                        }
                    }
                }
            }
            //-----------------------------------------------------------------------------
            public void Clear()
            {
                lock (s_lock)
                {
                    // Drops the free objects from the list without calling anything on them.
                    s_list.Clear();
                }
            }
            //-----------------------------------------------------------------------------
            // PRIVATE FUNCTIONS
            //-----------------------------------------------------------------------------
            protected Pool()
            {
                // Runs under s_lock even when reached from FindPool, which already holds it; C#
                // locks are re-entrant for the owning thread. s_pools.Add throws if a pool for the
                // same type is already registered, so at most one pool per type is registered.
                lock (s_lock)
                {
                    s_type = typeof(T_OBJECT);
                    s_instance = this;
                    s_pools.Add(s_type, this);
                }
            }
            //-----------------------------------------------------------------------------
            //! Used when no objects are left in the pool to give out
            //! makes the assumption that the object doesn't have any required parameters
            private static T CreateObject<T>() where T : class, IObject, new()
            {
                // Needs a public parameterless constructor, which the new() constraint enforces.
                T instance = new T();
                instance.Reset();
                return instance;
            }
            //-----------------------------------------------------------------------------
            private static IObject CreateObject<T>(System.Type type) where T : class, IObject
            {
                // Activator with nonPublic true also accepts a non-public parameterless
                // constructor of s_type; the type argument is not used.
                IObject instance = System.Activator.CreateInstance(s_type, true) as IObject;
                instance.Reset();
                return instance;
            }
            //-----------------------------------------------------------------------------

            static List<IObject> s_list = new List<IObject>();
            /// <summary>
            /// Set by the constructor and read by the type-based CreateObject.
            /// </summary>
            static System.Type s_type = null;
        }
        //-----------------------------------------------------------------------------
    }
}
