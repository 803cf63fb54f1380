/*
 * Slave view model for a module node: the EtherCAT address is read from the node's parent rather
 * than from the selected node.
 */
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FwPkg.Update.Properties;

namespace PelreLin.FwPkg.Update.ViewModel
{
    class ScannedECATModuleVM : ScannedECATSlaveVM
    {
        public ScannedECATModuleVM(FirmwareUpdateWindow window) : base(window) { }

        protected override void UpdateSlaveAddress(ISVNode selectedNode)
        {
            ISVNode module = selectedNode.Parent;
            base.UpdateSlaveAddress(module);
        }
    }
}
