/*
 * Reads a device's monitoring interval as ticks divided by 10000, or returns null for devices that
 * lack IOnlineDevice15.
 */
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
    internal static class OnlineDevice15Haesslich
    {
        internal static int? TryGetMonitoringIntervalForOnlineDevice(IOnlineDevice dev)
        {
            if (dev is IOnlineDevice15)
            {
                // For example, 2,500,000 ticks gives 250; overflow throws.
                return checked((int)(((IOnlineDevice15)dev).MonitoringIntervalTicks / 10000));
            }
            else
            {
                return null;
            }
        }
    }
}
