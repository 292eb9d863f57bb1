/*
 * Contract letting a component request a retry after a float delay.
 */
namespace FennoBex
{
	public interface RetrySupport
	{
		void requestRetry(float after);
	}
}
