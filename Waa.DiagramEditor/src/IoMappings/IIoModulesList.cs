// Missing vendor code (Waa.DiagramEditor.IoMappings), written for this build from its callers (166's start-up); not the
// vendor's own file. Compiled into 166_Hadron.
using System.Collections.Generic;

namespace Waa.DiagramEditor.IoMappings
{
    /// <summary>The I/O modules (device ids) the tool knows as modules with I/O mappings.</summary>
    public interface IIoModulesList
    {
        IList<string> IoModules { get; }

        void AddIoModule(string deviceId);

        bool IsIoModule(string deviceId);
    }
}
