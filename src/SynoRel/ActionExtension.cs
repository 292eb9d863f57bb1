/*
 * Null-safe invocation helpers and once-only wrappers for System.Action delegates. dispatch fires
 * an optional callback without a null check at the call site, and onceOnly builds a closure that
 * forwards at most one call.
 */
using System;
using SynoRel;


namespace SynoRel
{
    public static class ActionExtension
    {
        public static void dispatch(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void dispatch<T>(this Action<T> action, T param)
        {
            if (action != null)
            {
                action(param);
            }
        }

        public static void dispatch<T1, T2>(this Action<T1, T2> action, T1 param1, T2 param2)
        {
            if (action != null)
            {
                action(param1, param2);
            }
        }

        public static void dispatch<T1, T2, T3>(this Action<T1, T2, T3> action, T1 param1, T2 param2, T3 param3)
        {
            if (action != null)
            {
                action(param1, param2, param3);
            }
        }
        public static Action onceOnly(this Action act)
        {
            // Each onceOnly call captures its own flag, so two wrappers over the same action fire
            // independently.
            bool called = false;
            return () =>
            {
                if(!called)
                {
                    // The flag is set before act runs, so a re-entrant call from inside act does
                    // nothing, and an exception from act still leaves the wrapper spent.
                    called = true;
                    act();
                }
            };
        }
        public static Action<T> onceOnly<T>(this Action<T> act)
        {
            bool called = false;
            return t =>
            {
                if (!called)
                {
                    called = true;
                    act(t);
                }
            };
        }
    }

}
