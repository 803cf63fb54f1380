// Missing file of this part (not shipped), written for this build with only the members its callers use.
using System;

namespace License
{
    public static class Constants
    {
        /// <summary>The type guid of <see cref="LicenseCommand"/>.</summary>
        public static readonly Guid LicenseCommandGuid = new Guid("{c3401edb-5a7a-4917-a557-d6c9db2fee51}");
    }
}
