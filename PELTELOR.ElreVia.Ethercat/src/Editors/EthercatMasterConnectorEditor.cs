// Written for this build: the EtherCAT plug-in's editor of a master connector (module type 64) and its factory: the page
// "Overview" (the slaves below the master).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat.EditorPages;

namespace PELTELOR.ElreVia.Ethercat
{
    public class EthercatMasterConnectorEditor : EthercatBaseEditor
    {
        EtherCATMasterOverviewPage _overviewPage;

        public override IEditorPage[] Pages
        {
            get { return new IEditorPage[] { OverviewPage }; }
        }

        internal EtherCATMasterOverviewPage OverviewPage
        {
            get
            {
                if (_overviewPage == null && ConnectorEditorFrame != null)
                    _overviewPage = new EtherCATMasterOverviewPage { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId };
                return _overviewPage;
            }
        }

        /// <summary>The overview is read again from the device tree.</summary>
        public override void Reload()
        {
            OverviewPage?.UpdateView();
        }

        /// <summary>The overview changes nothing.</summary>
        public override void Save(bool bCommit)
        {
        }

        /// <summary>Writes the configuration of the edited master (its slaves and their process data variables) as XML to the file.</summary>
        public void ExportConfiguration(string stFileName)
        {
            var master = ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject;
            new EtherCATExportXML(true).Export(master.ProjectHandle, master.ObjectGuid, stFileName);
        }
    }

    /// <summary>Gives the EtherCAT master editor for the master connector (module type 64, parent) of a device.</summary>
    [TypeGuid("{B4D27E93-1F6C-4A58-9E30-7C5A2D8F6B14}")]
    public class EthercatMasterConnectorEditorFactory : IConnectorEditorFactory
    {
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            return connector != null && connector.ModuleType == ETCHelper.MASTER_MODULE_TYPE && connector.ConnectorRole == ConnectorRole.Parent ? 1 : -1;
        }

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new EthercatMasterConnectorEditor();
        }
    }
}
