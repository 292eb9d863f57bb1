/*
 * Runs callbacks after a delay or on repeat from one list of Task records shared under a lock. add
 * creates the ticker host if needed and returns a closure that only flags the task. tick works on
 * a snapshot of the list, counts each task down, runs the due ones and then drops every flagged
 * one, so a cancelled task leaves the list at the end of a tick, or at once in clearAll.
 */
using System;
using System.Collections.Generic;
using SynoRel.concurrent;
using UnityEngine;

namespace SynoRel.scheduler
{
	/// <summary>
	/// The scheduler behind SchedulerFactory. A SchedulerTicker on a DontDestroyOnLoad object calls
	/// tick once a frame; tasks run on that thread, and ones added during a tick start counting on
	/// the next. Time schedules count game time (the frames' deltaTime), frame schedules count
	/// ticks: 0 is the next tick.
	/// </summary>
	public class FrameScheduler : IScheduler
	{
		class Task
		{
			public bool byFrames;
			public bool repeat;
			public float time;
			public float interval;
			public int frames;
			public int frameInterval;
			public Procedure callback;
			public bool cancelled;
		}

		readonly List<Task> tasks = new List<Task>();
		SchedulerTicker ticker;
		bool paused;

		TaskCancelAction add(Task task)
		{
			ensureTicker();
			lock (tasks) {
				tasks.Add(task);
			}
			return () => task.cancelled = true;
		}

		void ensureTicker()
		{
			if (ticker == null) {
				// Tasks of a torn-down host go with it.
				clearAll();
				var go = new GameObject("SchedulerTicker");
				UnityEngine.Object.DontDestroyOnLoad(go);
				ticker = go.AddComponent<SchedulerTicker>();
				ticker.scheduler = this;
			}
		}

		public void tick(float deltaTime)
		{
			// While paused, the frames' deltaTime is not counted, so time schedules wait that much
			// longer.
			if (paused) return;
			Task[] current;
			lock (tasks) {
				current = tasks.ToArray();
			}
			foreach (var task in current) {
				if (task.cancelled) continue;
				if (task.byFrames) {
					// With frameInterval 2, a run leaves frames at 1: the next tick lowers it to 0
					// and skips, and the one after runs, so the task fires every second tick.
					if (task.frames-- > 0) continue;
					task.frames = task.frameInterval - 1;
				} else {
					task.time -= deltaTime;
					// The small tolerance lets a task that is due except for float rounding run
					// now instead of a frame later.
					if (task.time > 1e-4f) continue;
					// The overshoot carries over: interval 1 and a time of -0.02 give 0.98 until
					// the next run.
					task.time += task.interval;
				}
				// This is set before the callback, so a cancel called from inside the callback is
				// not overwritten.
				task.cancelled = !task.repeat;
				try {
					task.callback();
				} catch (Exception e) {
					LogUtil.logException(e);
				}
			}
			lock (tasks) {
				tasks.RemoveAll(t => t.cancelled);
			}
		}

		public TaskCancelAction addFixTimeSchedule(float timeLength, Procedure callback)
		{
			return add(new Task { time = timeLength, callback = callback });
		}

		public TaskCancelAction addFixTimeSchedule<A>(float timeLength, Procedure<A> callback, A parameter)
		{
			return addFixTimeSchedule(timeLength, () => callback(parameter));
		}

		public TaskCancelAction addFrameTimeSchedule(float timeLength, Procedure callback)
		{
			return addFixTimeSchedule(timeLength, callback);
		}

		public TaskCancelAction addFrameTimeSchedule<A>(float timeLength, Procedure<A> callback, A parameter)
		{
			return addFixTimeSchedule(timeLength, () => callback(parameter));
		}

		public TaskCancelAction addRepeatedFixTimeSchedule(float delay, float interval, Procedure callback)
		{
			return add(new Task { repeat = true, time = delay, interval = interval, callback = callback });
		}

		public TaskCancelAction addRepeatedFrameNumberSchedule(int delay, int interval, Procedure callback)
		{
			return add(new Task { byFrames = true, repeat = true, frames = delay, frameInterval = interval, callback = callback });
		}

		public TaskCancelAction addFrameNumberSchedule(int frame, Procedure callback)
		{
			return add(new Task { byFrames = true, frames = frame, callback = callback });
		}

		public TaskCancelAction addFrameNumberSchedule<A>(int frame, Procedure<A> callback, A parameter)
		{
			return addFrameNumberSchedule(frame, () => callback(parameter));
		}

		public void pause()
		{
			paused = true;
		}

		public void resume()
		{
			paused = false;
		}

		public void clearAll()
		{
			lock (tasks) {
				foreach (var task in tasks) task.cancelled = true;
				tasks.Clear();
			}
		}
	}
}
