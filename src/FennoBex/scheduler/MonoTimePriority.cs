/*
 * Five priority levels whose declaration order gives them values 0 (VeryEarly) through 4
 * (VeryLate).
 */
namespace FennoBex.scheduler
{
	public enum MonoTimePriority
	{
		VeryEarly,
		Early,
		Normal,
		Late,
		VeryLate
	}
}
