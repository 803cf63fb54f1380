// Stand-in of the host (IDE core) type CustomInformationalProfileService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The custom informational profiles of the stand-in host: no user has added any.</summary>
    [TypeGuid("{A4E2D7C1-5B38-4F96-9C0A-2E7B1D6F3A85}")]
    public class CustomInformationalProfileService : ICustomInformationalProfileService
    {
        readonly Dictionary<string, Profile> _profiles = new Dictionary<string, Profile>(StringComparer.OrdinalIgnoreCase);

        public Profile GetProfile(string stProfileName)
        {
            Profile profile;
            return stProfileName != null && _profiles.TryGetValue(stProfileName, out profile) ? profile : null;
        }
    }
}
