// Stand-in of the host product's installer program (Installer.exe): a plain replacement, not the real installer.
using System;
using System.Collections.Generic;

namespace Installer
{
    /// <summary>An add-on the installer can install: a file *.addon (JSON) of the installer's store.</summary>
    class AddOnDescription
    {
        public Guid Id { get; set; }

        public string Id2 { get; set; }

        public string Name { get; set; }

        public Version Version { get; set; }

        public List<PlugInDescription> PlugIns { get; set; } = new List<PlugInDescription>();
    }
}
