/*
 * Holds the license target, the container kind and the online device that a provider such as
 * WorkstationLicenseProvider reads. Each is set once in the constructor and exposed read-only,
 * with no validation.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    /// <summary>
    /// Ein LicenseManagementContext is the ILicenseContext implementation.
    /// </summary>
    internal class LicenseManagementContext : ILicenseContext
    {
        public LicenseManagementContext(LicenseTarget target, LicenseContainer container, IOnlineDevice device)
        {
            Container = container;
            Target = target;
            OnlineDevice = device;
        }

        #region ILicenseContext Members

        public LicenseContainer Container { get; private set; }

        public IOnlineDevice OnlineDevice { get; private set; }

        public LicenseTarget Target { get; private set; }

        #endregion ILicenseContext Members
    }
}
