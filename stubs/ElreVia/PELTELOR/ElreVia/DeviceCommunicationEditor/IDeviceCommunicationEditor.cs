// Stand-in of the host (IDE core) type IDeviceCommunicationEditor: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>The communication settings editor of a device.</summary>
    public interface IDeviceCommunicationEditor
    {
        /// <summary>Raised when another gateway path to the device is chosen.</summary>
        event EventHandler ActivePathChanged;

        /// <summary>The device the editor edits (to change it, or to read it).</summary>
        PELTELOR.ElreVia.DeviceObject.IDeviceObject GetDeviceObject(bool bToModify);
    }
}
