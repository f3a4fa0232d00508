using Galnovo;
using System;
using System.Collections.Generic;

public static class ListExtensions
{
    /// <summary>
    /// Add all the elements of one list in the destination one.
    /// </summary>
    public static void AddRange<T>(this List<T> list, IReadList<T> listToAdd)
    {
        // If the destination does not have enough capacity, resize it first (avoiding extra allocations when adding).
        if (list.Capacity < listToAdd.Count)
            list.Capacity = listToAdd.Count;
        // Elements are appended after the existing ones, in the order listToAdd enumerates them.
        foreach (T element in listToAdd)
            list.Add(element);
    }

    /// <summary>
    /// Resize the list by removing, or adding new elements.
    /// </summary>
    public static void Resize<T>(this List<T> list, int size, T element = default(T))
    {
        // Shrinking drops elements from the end, and growing appends copies of element; for a
        // reference type every new slot holds the same instance. Example: Count 3, size 5 adds 2,
        // size 1 removes 2. A negative size makes RemoveRange throw.
        int cur = list.Count;
        if (size < cur)
        {
            list.RemoveRange(size, cur - size);
        }
        else
        if (size > cur)
        {
            if (size > list.Capacity)
                list.Capacity = size;
            int toAdd = size - cur;
            for (int i = 0; i < toAdd; ++i)
                list.Add(element);
        }
    }

    /// <summary>
    /// Compare both lists element per element and return true if all elements are the same, or false otherwise.
    /// </summary>
    public static bool IsEqualTo<T>(this List<T> first, List<T> second, IEqualityComparer<T> comparer)
    {
        if (comparer == null)
            comparer = EqualityComparer<T>.Default;

        // Lists of different length are never equal, and order matters, so [1,2] and [2,1] compare
        // false. A null list throws.
        int count = first.Count;
        if (count != second.Count)
            return false;

        for (int i = 0; i < count; ++i)
            if (!comparer.Equals(first[i], second[i]))
                return false;
        return true;
    }

    /// <summary>
    /// Return the first element valid for the specified comparer function.
    /// </summary>
    /// <typeparam name="T">The type of the elements in the list.</typeparam>
    /// <typeparam name="T2">The type of the value to find.</typeparam>
    /// <param name="list">The list to search in.</param>
    /// <param name="comparer">The function used to determine if an element is the one we're looking for.</param>
    /// <param name="valueToFind">The value to use in the comparer fn.</param>
    public static T Find<T, T2>(this List<T> list, Func<T, T2, bool> comparer, T2 valueToFind)
    {
        foreach (T element in list)
            if (comparer(element, valueToFind))
                return element;
        // No match returns default(T), which for reference types cannot be told apart from a
        // matching null element.
        return default(T);
    }
}
