using UnityEngine;

namespace SynoRel.scheduler
{
	/// <summary>
	/// Ticks the shared scheduler once a frame.
	/// </summary>
	public class SchedulerTicker : MonoBehaviour
	{
		public FrameScheduler scheduler;

		void Update()
		{
			if (scheduler != null)
				scheduler.tick(Time.deltaTime);
		}
	}
}
