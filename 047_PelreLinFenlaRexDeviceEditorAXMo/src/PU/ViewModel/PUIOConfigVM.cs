/*
 * Builds the IO configuration view model for PU modules: the constructor creates an AXModelBase
 * from the loader and frame, then initializes pins from it.
 */
using PelreLin.FenlaRex.DeviceEditor.AXModules.Model;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.PU.ViewModel
{
    public class PUIOConfigVM : PelreLin.FenlaRex.DeviceEditor.AXModules.ViewModel.AbstractIOConfigVM
    {
        public PUIOConfigVM(IPinDescriptionLoader loader, PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame2 connectorEditorFrame)
        {
            Model = new AXModelBase(loader, connectorEditorFrame);
            InitializePins();
        }

        public override IAXModel Model { get; protected set; }
    }
}
