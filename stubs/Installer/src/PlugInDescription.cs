// Stand-in of the host product's installer program (Installer.exe): a plain replacement, not the real installer.
using System;
using System.Collections.Generic;

namespace Installer
{
    /// <summary>A plug-in that an add-on or installation holds, with the types (guids) it provides.</summary>
    class PlugInDescription
    {
        public Guid Guid { get; set; }

        public Version Version { get; set; }

        public List<Guid> Types { get; set; } = new List<Guid>();
    }
}
