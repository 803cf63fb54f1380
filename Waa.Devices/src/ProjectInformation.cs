// Missing vendor code (Waa.Devices), written for this build from its callers (166's project-constraints verifier); not
// the vendor's own file. Compiled into 166_Hadron.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace Waa.Devices
{
    public static class ProjectInformation
    {
        /// <summary>The name of the project's profile ("" when none).</summary>
        public static string GetProfile(int projectHandle)
        {
            Profile profile;
            string name;
            ((IObjectManager7)SystemInstances.ObjectMgr).GetProfile(projectHandle, out profile, out name);
            return name ?? string.Empty;
        }
    }
}
