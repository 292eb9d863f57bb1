/*
 * Handle with a single unregister operation, returned by the Event register calls.
 */
namespace SynoRel.concurrent
{
    public interface Registration
    {
        void unregister();
    }

}
