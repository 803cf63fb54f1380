// Stand-in of the host product's installer program (Installer.exe): a plain replacement, not the real installer.
using System;
using System.Collections.Generic;

namespace Installer
{
    /// <summary>An installation of the IDE that the installer knows: a file *.installation (JSON) of the installer's store.</summary>
    class InstallationDescription
    {
        public string Name { get; set; }

        public string Location { get; set; }

        public string Profile { get; set; }

        public Version Version { get; set; }

        public List<PlugInDescription> PlugIns { get; set; } = new List<PlugInDescription>();
    }
}
