// Stand-in of the host (IDE core) type IConnectorEditorFrame: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>The frame of a device editor page that edits one connector of a device.</summary>
    public interface IConnectorEditorFrame
    {
        /// <summary>Raised when a parameter of the edited device changed.</summary>
        event DeviceObject.ParameterChangedEventHandler ParameterChanged;

        /// <summary>The connector of the edited device, to read or (bToModify) to change.</summary>
        DeviceObject.IConnector GetConnector(int nConnectorId, bool bToModify);

        /// <summary>The device the edited connector belongs to, to read or (bToModify) to change.</summary>
        DeviceObject.IDeviceObject GetAssociatedDeviceObject(bool bToModify);

        /// <summary>The device editor the frame shows.</summary>
        IBaseDeviceEditor Editor { get; }

        /// <summary>Raised when the controller of the edited device goes online or offline.</summary>
        event System.EventHandler OnlineStateChanged;
    }
}
