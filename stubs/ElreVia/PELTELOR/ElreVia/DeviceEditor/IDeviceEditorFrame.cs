// Stand-in of the host (IDE core) type IDeviceEditorFrame: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>The view that frames the pages of a device editor. (Members are added as parts need them.)</summary>
    public interface IDeviceEditorFrame
    {
        /// <summary>The device of the editor: its object to read, or (bToModify) the copy that the editor changes.</summary>
        IDeviceObject GetDeviceObject(bool bToModify);

        /// <summary>Raised after a parameter of the device was changed in the editor.</summary>
        event ParameterChangedEventHandler ParameterChanged;
    }
}
