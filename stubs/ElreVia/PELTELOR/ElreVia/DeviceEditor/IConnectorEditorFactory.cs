// Stand-in of the host (IDE core) type IConnectorEditorFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>
    /// Creates connector editors; the device editor asks every factory how well it matches a
    /// connector (negative: not at all) and takes the editor of the best one.
    /// </summary>
    public interface IConnectorEditorFactory
    {
        int GetMatch(IDeviceObject deviceObject, IConnector connector);

        IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter);
    }
}
