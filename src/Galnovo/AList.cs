/*
 * Extends the standard list with a read-only interface view, a shared empty instance and pool
 * hooks. Reset clears the list so pooled lists come back empty, and Release returns the list to
 * PoolManager by its runtime type.
 */
using System.Collections.Generic;
using System;

namespace Galnovo
{
    [Serializable]
    public class AList<T> : List<T>, IReadList<T>, global::Galnovo.PoolManager.IObject
    {
        //-----------------------------------------------------------------------------
        private static IReadList<T> ms_empty = new AList<T>();
        /// <summary>
        /// Shared by all callers of Empty; it must never be filled through a cast back to AList.
        /// </summary>
        public static IReadList<T> Empty { get { return ms_empty; } }
        //-----------------------------------------------------------------------------
        public AList()
            : base()
        {
        }
        //-----------------------------------------------------------------------------
        public AList(IReadList<T> collection)
            : base(collection.Count)
        {
            // Capacity is preset to the source count, so copying n items in order causes no
            // regrowth.
            foreach (var item in collection)
            {
                Add(item);
            }
        }
        //-----------------------------------------------------------------------------
        public AList(AList<T> collection)
            : base(collection.Count)
        {
            // An AList argument binds here rather than to the IEnumerable constructor, since AList
            // is the more specific type; the copy works the same as above.
            foreach (var item in collection)
            {
                Add(item);
            }
        }
        //-----------------------------------------------------------------------------
        public AList(IEnumerable<T> collection)
            : base(collection)
        {
        }
        //-----------------------------------------------------------------------------
        public AList(int capacity)
            : base(capacity)
        {
        }
        //-----------------------------------------------------------------------------
        public T FirstOrDefault()
        {
            if (Count > 0)
            {
                // An empty list gives default(T) instead of throwing, so for ints an empty list
                // and one starting with 0 both give 0.
                return this[0];
            }
            return default(T);
        }
        //-----------------------------------------------------------------------------
        System.Collections.Generic.List<T>.Enumerator IReadList<T>.GetEnumerator()
        {
            // Hands out the base list's struct enumerator, so foreach through the read-only
            // interface does not allocate an enumerator object.
            return base.GetEnumerator();
        }
        //-----------------------------------------------------------------------------
        int IReadList<T>.LastIndexOf(T value)
        {
            return base.LastIndexOf(value);
        }
        //-----------------------------------------------------------------------------
        public void Reset()
        {
            this.Clear();
        }
        //-----------------------------------------------------------------------------
        public void Release()
        {
            global::Galnovo.PoolManager.Release(this);
        }
    }
    //-----------------------------------------------------------------------------
}
