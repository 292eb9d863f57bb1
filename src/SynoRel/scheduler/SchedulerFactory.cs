namespace SynoRel.scheduler
{
	/// <summary>
	/// Both calls give the one shared scheduler, which is ticked every frame.
	/// </summary>
	public static class SchedulerFactory
	{
		static FrameScheduler _scheduler;

		public static IScheduler getScheduler()
		{
			return _scheduler ?? (_scheduler = new FrameScheduler());
		}

		public static IScheduler makeScheduler()
		{
			return getScheduler();
		}
	}
}
