// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using System.Globalization;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The version of the FDT specification a DTM supports (e.g. 1.2.1 or 2.0).</summary>
    public class FDTVersion
    {
        readonly Version _version;

        public FDTVersion(Version version)
        {
            _version = version ?? throw new ArgumentNullException("version");
        }

        public int Major
        {
            get { return _version.Major; }
        }

        public Version Version
        {
            get { return _version; }
        }

        /// <summary>Reads "major.minor[.build[.revision]]"; throws on anything else.</summary>
        public static FDTVersion Parse(string stVersion)
        {
            if (stVersion == null)
                throw new ArgumentNullException("stVersion");
            return new FDTVersion(Version.Parse(stVersion.Trim()));
        }

        public override string ToString()
        {
            return _version.ToString();
        }

        public override bool Equals(object obj)
        {
            FDTVersion other = obj as FDTVersion;
            return other != null && other._version.Equals(_version);
        }

        public override int GetHashCode()
        {
            return _version.GetHashCode();
        }
    }
}
