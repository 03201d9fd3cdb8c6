/*
 * Extension methods that invoke a delegate only when it is not null, so optional callbacks can be
 * fired without a check at each call site. A null delegate is a silent no-op, and exceptions
 * thrown by the delegate propagate to the caller.
 */
using System;

namespace com.fenvito.blackbox.Utils
{
    public static class ActionExtensions
    {
        public static void SafeInvoke(this Action action)
        {
            if (action != null)
                action();
        }

        public static void SafeInvoke<T>(this Action<T> action, T args)
        {
            if (action != null)
                action(args);
        }

        public static void SafeInvoke<T, U>(this Action<T, U> action, T args0, U args1)
        {
            if (action != null)
                action(args0, args1);
        }
    }
}
