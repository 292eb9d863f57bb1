/*
 * Scheduler contract: each add method takes a timing value and a Procedure, optionally with one
 * parameter for the callback, and returns a TaskCancelAction tied to that task; pause, resume and
 * clearAll act on the scheduler as a whole.
 */
using SynoRel.concurrent;

namespace SynoRel.scheduler
{
	public delegate void TaskCancelAction();

	public interface IScheduler
	{
		TaskCancelAction addFixTimeSchedule(float timeLength, Procedure callback);
		TaskCancelAction addFixTimeSchedule<A>(float timeLength, Procedure<A> callback, A parameter);

		TaskCancelAction addFrameTimeSchedule(float timeLength, Procedure callback);
		TaskCancelAction addFrameTimeSchedule<A>(float timeLength, Procedure<A> callback, A parameter);

		/// <summary>
		/// The repeated variants take a delay and an interval, both float here.
		/// </summary>
		TaskCancelAction addRepeatedFixTimeSchedule(float delay, float interval, Procedure callback);

		/// <summary>
		/// The frame-number variants count in int frames, whereas the FixTime and FrameTime
		/// variants take float lengths.
		/// </summary>
		TaskCancelAction addRepeatedFrameNumberSchedule(int delay, int interval, Procedure callback);

		TaskCancelAction addFrameNumberSchedule(int frame, Procedure callback);
		TaskCancelAction addFrameNumberSchedule<A>(int frame, Procedure<A> callback, A parameter);

		void pause();
		void resume();

		void clearAll();
	}

}
