// Stand-in for Steamworks.NET's Callback<T>: a listener for Steam results of type T, run by SteamAPI.RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T>
    {
        private static readonly List<Callback<T>> s_registered = new List<Callback<T>>();

        private readonly Action<T> m_func;

        private Callback(Action<T> func)
        {
            m_func = func;
        }

        public static Callback<T> Create(Action<T> func)
        {
            Callback<T> callback = new Callback<T>(func);
            // Registration lasts for good here, whereas Steamworks.NET's Callback can be
            // unregistered.
            s_registered.Add(callback);
            return callback;
        }

        internal static void Dispatch(T param)
        {
            foreach (Callback<T> callback in s_registered.ToArray())
                callback.m_func(param);
        }
    }
}
