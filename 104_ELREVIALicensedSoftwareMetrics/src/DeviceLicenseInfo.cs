/*
 * Immutable pairing of the license kind requested for a device with the licenses read from it. The
 * collector creates one per read, caches it and hands it to the controllers.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Core.Online;

namespace ELREVIA.LicensedSoftwareMetrics
{    
    class DeviceLicenseInfo
    {
        internal DeviceLicenseInfo (EKindOfLicense eKindOfLicense, IEnumerable<ILicenseInfo> licenses)
        {
            KindOfLicense = eKindOfLicense;
            Licenses = licenses;
        }

        internal EKindOfLicense KindOfLicense
        {
            get;
        }

        internal IEnumerable<ILicenseInfo> Licenses
        {
            get;
        }
    }
}
