/*
 * Runs work on new background threads and passes any exception back to the main thread to be
 * logged. It can also expose completion as a Future, or re-deliver a Future's outcome through
 * MainThreadExecutor so that listeners run there.
 */
using System;
using System.Threading;
using SynoRel.concurrent;
using UnityEngine;

namespace FennoBex
{
	public static class ThreadUtil
	{
		public static void executeInThread(ThreadStart action)
		{
			ThreadStart threadStart = () =>
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					executeInMainThread(() =>
					{
						SynoRel.LogUtil.logException(e);
					});
				}
			};
			
			// Each call starts its own dedicated Thread.
			new Thread(threadStart).Start();
		}

		public static Future<bool> executeInThreadWithFuture(ThreadStart action)
		{
			Promise<bool> p = new Promise<bool>();
			
			executeInThread(() =>
			{
				// The promise is rejected before the rethrow so waiters see the failure, and the
				// rethrow still lets executeInThread log it on the main thread.
				try { action(); } catch (Exception e) { p.reject(e); throw; }
				p.resolve(true);
			});
			
			return p.future;
		}

		public static Future<T> currentThreadResolve<T>(this Future<T> f)
		{
			Promise<T> p = new Promise<T>();
			
			// Both outcomes are re-posted through MainThreadExecutor instead of being forwarded
			// directly, so listeners on the returned future run from that executor.
			f.onFailure((e) =>
			{
				MainThreadExecutor.instance.submit(() =>
				{
					p.reject(e);
				});
			});
			
			f.onSuccess((r) =>
			{
				MainThreadExecutor.instance.submit(() =>
				{
					p.resolve(r);
				});
			});
			
			return p.future;
		}
		
		public static void executeInMainThread(Procedure procedure)
		{
			MainThreadExecutor.instance.executor.submit(procedure);
		}
	}
}
