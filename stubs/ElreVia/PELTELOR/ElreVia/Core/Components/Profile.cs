// Stand-in of the host (IDE core) type Profile: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>A profile: the named set of plug-in versions a program runs with.</summary>
    public class Profile
    {
        public Profile(string stName)
        {
            Name = stName;
        }

        public string Name { get; }

        /// <summary>The constraint for a plug-in; the stand-in's profile accepts any version.</summary>
        public VersionConstraint GetVersionConstraint(Guid plugInGuid)
        {
            return new VersionConstraint();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
