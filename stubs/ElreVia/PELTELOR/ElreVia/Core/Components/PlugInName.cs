// Stand-in of the host (IDE core) type PlugInName: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Identifies one plug-in (an assembly) by guid and version.</summary>
    public class PlugInName
    {
        public PlugInName(Guid guid, Version version)
        {
            Guid = guid;
            Version = version;
        }

        public Guid Guid { get; }

        public Version Version { get; }

        public override bool Equals(object obj)
        {
            var other = obj as PlugInName;
            return other != null && other.Guid == Guid && Equals(other.Version, Version);
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode() ^ (Version == null ? 0 : Version.GetHashCode());
        }

        public override string ToString()
        {
            return Guid.ToString("B") + " " + Version;
        }
    }
}
