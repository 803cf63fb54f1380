// Stand-in of the host (IDE core) type ILicenseProvider: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>Reads the licences of a kind of licence context.</summary>
    public interface ILicenseProvider
    {
        bool AcceptsTarget(ILicenseContext context);

        IEnumerable<ILicenseContainer> GetAllContainer(ILicenseContext context);

        IEnumerable<ILicenseInfo> GetAllLicenses(ILicenseContext context, ILicenseContainer container);
    }
}
