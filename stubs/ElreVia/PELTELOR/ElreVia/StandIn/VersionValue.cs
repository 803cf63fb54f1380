// Stand-in of the host (IDE core) type VersionValue: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The host's version value (e.g. the version of the project information), created by its type guid; stored as its text.</summary>
    [TypeGuid("{78562ae7-5a2e-4542-9033-c5c093009235}")]
    public class VersionValue : IVersion, IArchivable
    {
        [DefaultSerialization("Version")]
        string _stVersion = "0.0.0.0";

        public VersionValue()
        {
        }

        public VersionValue(string stVersion)
        {
            FromString(stVersion);
        }

        public void FromString(string stVersion)
        {
            _stVersion = new Version(stVersion).ToString();
        }

        public Version ToVersion()
        {
            return new Version(_stVersion);
        }

        public override string ToString()
        {
            return _stVersion;
        }
    }
}
