using System;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>A plug-in or type guid with a version (null or Common.VersionEmpty: any version).</summary>
    public class GuidAndVersion
    {
        public GuidAndVersion(Guid guid, Version version)
        {
            Guid = guid;
            Version = version;
        }

        public Guid Guid { get; }

        public Version Version { get; }

        public override bool Equals(object obj)
        {
            var other = obj as GuidAndVersion;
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
