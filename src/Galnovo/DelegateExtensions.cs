/*
 * Updates a delegate field passed by ref: every copy of method is removed first, and one copy is
 * added back when register is true, so repeated registering never stacks handlers.
 */
using System;

namespace Galnovo
{
    public static class DelegateExtensions
    {
        public static T Register<T>(ref T target, Delegate method, bool register, bool checkDuplicate = true) where T : class
        {
            Delegate m = target as Delegate;
            m = Delegate.RemoveAll(m, method);
            if (register)
            {
                m = Delegate.Combine(m, method);
            }
            target = m as T;
            return target;
        }
    }
}
