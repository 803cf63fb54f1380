// Stand-in of the host (IDE core) type IDeviceEditorFrame2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IDeviceEditorFrame2 : IDeviceEditorFrame
    {
    }
}
