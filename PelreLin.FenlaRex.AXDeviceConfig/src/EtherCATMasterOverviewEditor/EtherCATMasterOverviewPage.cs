// Written for this build: 034's connector editor of an EtherCAT master's overview (not shipped; only the members its
// callers use): one page, the master overview of the slaves with their alias addresses.
using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Views;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor
{
    internal class EtherCATMasterOverviewPage : IConnectorEditor
    {
        private IEditorPage[] _pages;

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        public bool HideGenericEditor => false;

        public IEditorPage[] Pages => _pages ?? (_pages = new IEditorPage[] { new DIAEtherCATMasterOverviewEditor(this, ConnectorId) { ConnectorEditorFrame = ConnectorEditorFrame } });

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        /// <summary>The overview reads the slaves again when it is shown; nothing is kept here.</summary>
        public void Reload()
        {
        }

        /// <summary>The overview writes each change to the slave at once; nothing is left to save.</summary>
        public void Save(bool bCommit)
        {
        }
    }
}
