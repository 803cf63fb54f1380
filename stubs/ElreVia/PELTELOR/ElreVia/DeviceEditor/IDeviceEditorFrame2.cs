// Stand-in of the host (IDE core) type IDeviceEditorFrame2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IDeviceEditorFrame2 : IDeviceEditorFrame
    {
        /// <summary>The device editors whose pages the frame shows.</summary>
        IBaseDeviceEditor[] BaseDeviceEditors { get; }

        /// <summary>Raised when a parameter of the edited device changed.</summary>
        event DeviceObject.ParameterChangedEventHandler ParameterChanged;
    }
}
