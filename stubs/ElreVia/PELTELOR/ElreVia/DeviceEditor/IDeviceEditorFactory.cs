// Stand-in of the host (IDE core) type IDeviceEditorFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>
    /// Creates device editors; the device editor asks every factory how well it matches a device (negative: not at
    /// all) and takes the editor of the best one.
    /// </summary>
    public interface IDeviceEditorFactory
    {
        int GetMatch(IDeviceObject deviceObject);

        IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter);
    }
}
