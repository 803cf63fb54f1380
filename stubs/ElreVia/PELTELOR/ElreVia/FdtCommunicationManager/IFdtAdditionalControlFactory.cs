// Stand-in of the host (IDE core) type IFdtAdditionalControlFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>Makes an additional control that a plug-in adds to the DTM page of a connector (found by the component model).</summary>
    public interface IFdtAdditionalControlFactory
    {
        /// <summary>A value of <see cref="FdtAugmentationError"/>: OK when the factory has a control for the connector.</summary>
        int GetMatch(IDeviceObject device, IConnector connector);

        IFdtAdditionalControl GetAdditionalControl(IConnector connector, IConnectorEditorFrame frame);
    }
}
