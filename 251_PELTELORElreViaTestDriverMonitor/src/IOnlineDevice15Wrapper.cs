/*
 * Exposes an optional monitoring timeout for an online device and returns null when the
 * device-specific lookup cannot be used. The delegate is built and probed once, during static
 * initialization, and is cached in WrapperFunction.
 */
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
    public static class IOnlineDevice15Wrapper
    {
        internal static readonly Func<IOnlineDevice, int?> WrapperFunction = GetOnlineDeviceWrapper();

        /// <summary>
        /// Get an online device which recognized IOnlineDevice15 or not....
        /// </summary>
        internal static Func<IOnlineDevice, int?> GetOnlineDeviceWrapper()
        {
            try
            {
                var wrapperFunction = new Func<IOnlineDevice, int?>((IOnlineDevice dev) => OnlineDevice15Haesslich.TryGetMonitoringIntervalForOnlineDevice(dev));
                // ReSharper disable once AssignNullToNotNullAttribute
                GC.KeepAlive(wrapperFunction(null));
                return wrapperFunction;
            }
            catch
            {
                return null;
            }
        }

        internal static int? TryGetTimeout(IOnlineDevice dev)
        {
            if (WrapperFunction != null)
            {
                return WrapperFunction(dev);
            }
            else
            {
                return null;
            }
        }


    }
}
