/*
 * Reads license information from online devices, caches one result per device GUID and pushes each
 * new result to all registered controllers. A read looks up the online device, takes the first
 * license provider that accepts it, and gathers the licenses from every container that provider
 * reports. A later read for the same device replaces the cached entry, and discarding removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.LicenseManagement;

namespace ELREVIA.LicensedSoftwareMetrics
{
    /// <summary>
    /// This component collects the license information per device and provides the merged licenses per device.
    /// </summary>
    class DeviceLicenseCollector
    {
        /// <summary>
        /// Cached license data keyed by device GUID, with at most one entry per device.
        /// </summary>
        private readonly Dictionary<Guid, DeviceLicenseInfo> _htLicenseInfo;

        internal DeviceLicenseCollector()
        {
            _htLicenseInfo = new Dictionary<Guid, DeviceLicenseInfo> ();
        }

        internal void ReadLicensesFromDevice(Guid gdDevice, EKindOfLicense eKindOfLicense)
        {
            PELTELOR.ElreVia.Core.Online.IOnlineDevice device = APEnvironment.OnlineMgr.GetOnlineDevice(gdDevice);
            if (device is null)
            {
                // With no online device, or no accepting provider below, any earlier cached entry
                // stays as it was and no controller is notified.
                return;
            }

            ILicenseContext ctx = new DeviceLicenseManagementContext(device);
            ILicenseProvider lp = APEnvironment.CreateLicenseProviders().FirstOrDefault(lp_ => lp_.AcceptsTarget(ctx));
            if (lp is null)
                return;

            var linfos = new List<ILicenseInfo>();
            try
            {
                foreach (var container in lp.GetAllContainer(ctx))
                {
                    linfos.AddRange(lp.GetAllLicenses(ctx, container));
                }
            }
            catch
            {
                // Don't let exceptions ruin the entire application.
            }

            // If reading fails partway, the licenses collected before the exception are still
            // stored, so the cached list may be partial or empty.
            DeviceLicenseInfo deviceLicenseInfo = new DeviceLicenseInfo(eKindOfLicense, linfos);
            _htLicenseInfo[gdDevice] = deviceLicenseInfo;

            // Each controller receives the same DeviceLicenseInfo object that was just cached.
            APEnvironment.LicensedSoftwareMetricsSupervisor.ControllerNotifier.NotifyAllControllers(
                delegate(LicensedSoftwareMetricsController controller)
                {
                    controller.DisplayLicenseLimits(gdDevice, deviceLicenseInfo);
                }
            );
        }

        internal DeviceLicenseInfo GetLicensesOfDevice(Guid gdDevice)
        {
            DeviceLicenseInfo deviceLicenseInfo;
            // Returns null for a device that was never read or has been discarded.
            _htLicenseInfo.TryGetValue(gdDevice, out deviceLicenseInfo);
            return deviceLicenseInfo;
        }

        internal void DiscardLicensesOfDevice(Guid gdDevice)
        {
            _htLicenseInfo.Remove(gdDevice);
        }
    }
}
