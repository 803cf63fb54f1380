using System;
using System.Collections.Generic;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>A plug-in that an add-on or installation holds (as the installer reports it), with the types it provides.</summary>
    public class PlugInDescription
    {
        public Guid Guid { get; set; }

        public Version Version { get; set; }

        public List<Guid> Types { get; set; } = new List<Guid>();
    }
}
