// Stand-in of the host (IDE core) type ProfileList: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>The installed profiles. The stand-in holds one profile for this program.</summary>
    public class ProfileList
    {
        /// <summary>Name of the one profile of the stand-in host.</summary>
        public const string DefaultProfileName = "DIADesigner-AX";

        readonly Profile[] _profiles = { new Profile(DefaultProfileName) };

        public string[] GetProfiles()
        {
            return _profiles.Select(p => p.Name).ToArray();
        }

        /// <summary>The profile of that name (case-insensitive), or null.</summary>
        public Profile GetProfile(string stName)
        {
            return _profiles.FirstOrDefault(p => string.Equals(p.Name, stName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
