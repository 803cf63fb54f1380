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

        Profile[] _profiles = { new Profile(DefaultProfileName) };

        /// <summary>The default profile and those installed beside the program (Profiles/&lt;name&gt;.profile).</summary>
        public ProfileList()
        {
            string stFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Profiles");
            if (System.IO.Directory.Exists(stFolder))
            {
                _profiles = _profiles.Concat(System.IO.Directory.GetFiles(stFolder, "*.profile")
                    .Select(f => new Profile(System.IO.Path.GetFileNameWithoutExtension(f)))
                    .Where(p => GetProfile(p.Name) == null)).ToArray();
            }
        }

        /// <summary>A list of the given profiles (e.g. none, for the informational profiles).</summary>
        internal ProfileList(Profile[] profiles)
        {
            _profiles = profiles;
        }

        public string[] GetProfiles()
        {
            return _profiles.Select(p => p.Name).ToArray();
        }

        /// <summary>Installs (or replaces) the profile under the name; kept in memory for this run.</summary>
        public void SaveProfile(string stName, Profile profile)
        {
            if (string.IsNullOrEmpty(stName))
                throw new ArgumentNullException("stName");
            if (profile == null)
                throw new ArgumentNullException("profile");
            var saved = new Profile(stName, profile);
            _profiles = _profiles.Where(p => !string.Equals(p.Name, stName, StringComparison.OrdinalIgnoreCase)).Concat(new[] { saved }).ToArray();
        }

        /// <summary>The profile of that name (case-insensitive), or null.</summary>
        public Profile GetProfile(string stName)
        {
            return _profiles.FirstOrDefault(p => string.Equals(p.Name, stName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
