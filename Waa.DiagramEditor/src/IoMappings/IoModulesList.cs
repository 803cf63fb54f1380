// Missing vendor code (Waa.DiagramEditor.IoMappings), written for this build from its callers (166's start-up); not the
// vendor's own file. Compiled into 166_Hadron.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace Waa.DiagramEditor.IoMappings
{
    /// <summary>The list of I/O modules, one system instance: a module id is listed once (ids compared as written).</summary>
    [TypeGuid("{3f0c2a51-7d64-4e8a-9b1e-5c2f0d8a6e14}")]
    [SystemInterface("Waa.DiagramEditor.IoMappings.IIoModulesList")]
    public class IoModulesList : IIoModulesList
    {
        private readonly List<string> modules = new List<string>();

        public IList<string> IoModules => modules.AsReadOnly();

        public void AddIoModule(string deviceId)
        {
            if (string.IsNullOrWhiteSpace(deviceId))
            {
                throw new ArgumentException("A module id is required.", nameof(deviceId));
            }

            if (!modules.Contains(deviceId))
            {
                modules.Add(deviceId);
            }
        }

        public bool IsIoModule(string deviceId)
        {
            return deviceId != null && modules.Contains(deviceId);
        }
    }
}
