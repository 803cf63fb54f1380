// Stand-in of the host (IDE core) type DeviceLicenseManagementContext: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>The licences of a controller, read through its online device.</summary>
    public class DeviceLicenseManagementContext : ILicenseContext
    {
        public DeviceLicenseManagementContext(IOnlineDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            Device = device;
        }

        public IOnlineDevice Device { get; }

        /// <summary>A controller's licences.</summary>
        public LicenseTarget Target => LicenseTarget.Device;

        /// <summary>Held in the controller's soft container.</summary>
        public LicenseContainer Container => LicenseContainer.Soft;
    }
}
