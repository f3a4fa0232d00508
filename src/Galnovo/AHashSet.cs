/*
 * Extends the standard hash set with a read-only interface view, a shared empty instance,
 * first-match search and peek helpers, and pool hooks. Reset empties the set when the pool takes
 * it back. Release hands the set to PoolManager, which finds the pool by the set's runtime type.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

namespace Galnovo
{
    [Serializable]
    public class AHashSet<T> : HashSet<T>, IReadHashSet<T>, PoolManager.IObject
    {
        //-----------------------------------------------------------------------------
        private static IReadHashSet<T> ms_empty = new AHashSet<T>();
        /// <summary>
        /// One instance is shared by every caller of Empty, so it must stay empty; anything added
        /// through a cast to the concrete type would show up for all of them.
        /// </summary>
        public static IReadHashSet<T> Empty { get { return ms_empty; } }
        //-----------------------------------------------------------------------------
        public AHashSet()
            : base()
        {
        }
        //-----------------------------------------------------------------------------
        public AHashSet(IReadHashSet<T> collection)
            : base()
        {
            // Binds to the IReadHashSet overload below, which adds items one at a time; the set
            // keeps the default comparer.
            UnionWith(collection);
        }
        //-----------------------------------------------------------------------------
        public AHashSet(IEqualityComparer<T> comparer)
            : base(comparer)
        {
        }
        //-----------------------------------------------------------------------------
        public AHashSet(IEnumerable<T> collection)
            : base(collection)
        {
        }
        //-----------------------------------------------------------------------------
        public AHashSet(IEnumerable<T> collection, IEqualityComparer<T> comparer)
            : base(collection, comparer)
        {
        }
        //-----------------------------------------------------------------------------
        protected AHashSet(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Scans linearly in enumeration order and returns the first element the predicate accepts.
        /// No match gives default(T), so in a set of ints a failed search returns 0, which looks
        /// the same as a found 0.
        /// </summary>
        public T Find<T2>(Func<T, T2, bool> comparer, T2 valueToCompare)
        {

            foreach (T value in this)
            {
                if (comparer(value, valueToCompare))
                {
                    return value;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Returns, without removing it, whichever element enumeration yields first, or default(T)
        /// on an empty set.
        /// </summary>
        public T Peek()
        {
            Enumerator itr = this.GetEnumerator();
            if (itr.MoveNext())
            {
                return itr.Current;
            }
            return default(T);
        }

        System.Collections.Generic.HashSet<T>.Enumerator IReadHashSet<T>.GetEnumerator()
        {
            return base.GetEnumerator();
        }
        public void UnionWith(IReadHashSet<T> collection)
        {
            foreach (var item in collection)
            {
                Add(item);
            }
        }
        //-----------------------------------------------------------------------------
        public void Reset()
        {
            this.Clear();
        }
        //-----------------------------------------------------------------------------
        public void Release()
        {
            PoolManager.Release(this);
        }
    }
}
