/*
 * Null-safe dispatch, dispatch-then-clear, once-only and exception-catching wrappers for the
 * Procedure delegate types. ProcedureUtil reads a delegate field through ref, nulls it, then
 * invokes the copy, relying on ProcedureExtension.dispatch for the null check.
 */
using System;

namespace SynoRel.concurrent
{
    
    public static class ProcedureUtil
    {
        public static void dispatchAndClear(ref Procedure action){
			Procedure temp = action;
			// Clearing before the call means a handler that stores a new procedure here keeps it,
			// and a re-entrant dispatchAndClear finds null and does nothing.
			action = null;
			// A field that was already null is skipped by dispatch.
			temp.dispatch();
		}

        public static void dispatchAndClear<T>(ref Procedure<T> action, T param)
        {
            Procedure<T> temp = action;
            action = null;
            temp.dispatch(param);
        }
        
        public static void dispatchAndClear<T1, T2>(ref Procedure<T1, T2> action, T1 param1, T2 param2)
        {
            Procedure<T1, T2> temp = action;
            action = null;
            temp.dispatch(param1, param2);
        }
        public static void dispatchAndClear<T1, T2, T3>(ref Procedure<T1, T2, T3> action, T1 param1, T2 param2, T3 param3)
        {
            Procedure<T1, T2, T3> temp = action;
            action = null;
            temp.dispatch(param1, param2, param3);
        }



    }

    public static class ProcedureExtension
    {
        public static void dispatch(this Procedure action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void dispatch<T>(this Procedure<T> action, T param)
        {
            if (action != null)
            {
                action(param);
            }
        }

        public static void dispatch<T1, T2>(this Procedure<T1, T2> action, T1 param1, T2 param2)
        {
            if (action != null)
            {
                action(param1, param2);
            }
        }

        public static void dispatch<T1, T2, T3>(this Procedure<T1, T2, T3> action, T1 param1, T2 param2, T3 param3)
        {
            if (action != null)
            {
                action(param1, param2, param3);
            }
        }

        public static Procedure onceOnly(this Procedure act)
        {
            // As with the Action version, the flag is set before act runs, so re-entry or an
            // exception from act still leaves the wrapper spent.
            bool called = false;
            return () =>
            {
                if (!called)
                {
                    called = true;
                    act();
                }
            };
        }
        public static Procedure<T> onceOnly<T>(this Procedure<T> act)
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


        /// <summary>
        /// Only exceptions from act reach handler; one thrown by handler itself propagates to the
        /// caller.
        /// </summary>
        public static Procedure<T> tryCatch<T>(this Procedure<T> act, Procedure<Exception> handler)
        {
            return t =>
            {
                try
                {
                    act(t);
                }
                catch (Exception e)
                {
                    handler(e);
                }
            };
        }
    }
}
