// Stand-in of the host (IDE core) type Profile: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>A profile: the named set of plug-in versions a program runs with.</summary>
    public class Profile
    {
        public Profile(string stName)
        {
            Name = stName;
            _bAllPlugIns = true;
        }

        /// <summary>An empty profile (no plug-in) to be filled with SetVersionConstraint and saved under a name.</summary>
        public Profile()
        {
        }

        /// <summary>A copy of <paramref name="profile"/> under another name.</summary>
        internal Profile(string stName, Profile profile)
        {
            Name = stName;
            _bAllPlugIns = profile._bAllPlugIns;
            foreach (var kv in profile._constraints)
                _constraints.Add(kv.Key, kv.Value);
        }

        /// <summary>True for the installed profiles of the stand-in, which hold every plug-in in any version.</summary>
        readonly bool _bAllPlugIns;

        /// <summary>Constraints set explicitly; null removes the plug-in from the profile.</summary>
        readonly Dictionary<Guid, VersionConstraint> _constraints = new Dictionary<Guid, VersionConstraint>();

        public string Name { get; }

        /// <summary>
        /// The constraint for a plug-in, or null when the profile does not hold it. An installed
        /// profile of the stand-in accepts any version of every plug-in unless set otherwise.
        /// </summary>
        public VersionConstraint GetVersionConstraint(Guid plugInGuid)
        {
            VersionConstraint constraint;
            if (_constraints.TryGetValue(plugInGuid, out constraint))
                return constraint;
            return _bAllPlugIns ? new VersionConstraint() : null;
        }

        /// <summary>Sets the constraint for a plug-in; null takes the plug-in out of the profile.</summary>
        public void SetVersionConstraint(Guid plugInGuid, VersionConstraint constraint)
        {
            _constraints[plugInGuid] = constraint;
        }

        /// <summary>The plug-ins the profile names.</summary>
        /// <summary>Whether extensions (add-ons installed beside the profile) are part of it; the stand-in host installs none.</summary>
        public bool HasExtensions()
        {
            return false;
        }

        public Guid[] GetEntries()
        {
            return new List<Guid>(_constraints.Keys).ToArray();
        }

        readonly HashSet<Guid> _extensions = new HashSet<Guid>();

        /// <summary>Whether the plug-in is an extension (an add-on plug-in), not one of the installation's own.</summary>
        public bool IsExtension(Guid plugInGuid)
        {
            return _extensions.Contains(plugInGuid);
        }

        /// <summary>
        /// Reads a profile as the stand-in stores it: one line per plug-in, "{guid} version", where the version "*"
        /// allows any version and any other value binds exactly; " extension" at the end marks an extension.
        /// </summary>
        public static Profile FromStream(System.IO.Stream stream)
        {
            var profile = new Profile();
            var reader = new System.IO.StreamReader(stream);
            string stLine;
            while ((stLine = reader.ReadLine()) != null)
            {
                string[] parts = stLine.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2)
                    continue;
                Guid guid = new Guid(parts[0]);
                profile._constraints[guid] = parts[1] == "*" ? new VersionConstraint() : new ExactVersionConstraint(new Version(parts[1]));
                if (parts.Length > 2 && parts[2] == "extension")
                    profile._extensions.Add(guid);
            }
            return profile;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
