// Written for this build: one loaded SoftMotion profile file (the part's own class was not shipped), with only the
// members its callers use.
namespace PELTELOR.ElreVia.SoftMotion
{
    using System;
    using System.Collections.Generic;

    /// <summary>A profile: its file name, the SoftMotion version it is for and its library resolutions by placeholder name.</summary>
    class SoftMotionProfile
    {
        public SoftMotionProfile(string stFilename, Version version, IDictionary<string, SMProfileEntry> entries)
        {
            Filename = stFilename;
            Version = version;
            Entries = entries;
        }

        public string Filename { get; private set; }

        public Version Version { get; private set; }

        public IDictionary<string, SMProfileEntry> Entries { get; private set; }
    }
}
