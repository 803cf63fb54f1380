// Stand-in of the host (IDE core) type IIEC61850EventManager: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceEditorIEC61850
{
    /// <summary>Events of the IEC 61850 editor that other plug-ins subscribe to (the editor's system instance raises them).</summary>
    public interface IIEC61850EventManager
    {
        /// <summary>Raised after the editor generated the IEC code of a server.</summary>
        event EventHandler FinishedCodeGeneration;
    }
}
