// Written for this build: the EtherCAT plug-in's editor of a slave connector (module type 65) and its factory: the pages
// "EtherCAT Slave", "Process Data" and, for a slave with CoE, "CoE Online".
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    public class EthercatSlaveConnectorEditor : EthercatBaseEditor
    {
        EthercatSlaveEditorPage _slavePage;
        EthercatProcessDataPage _processDataPage;
        EtherCATCoEOnline _coeOnlinePage;

        public override IEditorPage[] Pages
        {
            get
            {
                CreatePages();
                var pages = new List<IEditorPage> { _slavePage, _processDataPage };
                if (_coeOnlinePage != null)
                    pages.Add(_coeOnlinePage);
                return pages.ToArray();
            }
        }

        internal EthercatSlaveEditorPage SlavePage
        {
            get
            {
                CreatePages();
                return _slavePage;
            }
        }

        internal EthercatProcessDataPage ProcessDataPage
        {
            get
            {
                CreatePages();
                return _processDataPage;
            }
        }

        internal EtherCATCoEOnline CoEOnlinePage
        {
            get
            {
                CreatePages();
                return _coeOnlinePage;
            }
        }

        void CreatePages()
        {
            if (_slavePage != null || ConnectorEditorFrame == null)
                return;
            _slavePage = new EthercatSlaveEditorPage { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId };
            _processDataPage = new EthercatProcessDataPage { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId };
            if (XmlHelper != null && XmlHelper.HasCanOpen())
                _coeOnlinePage = new EtherCATCoEOnline { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId };
        }

        /// <summary>The pages read the connector's parameters again (the slave page at its next painting).</summary>
        public override void Reload()
        {
            CreatePages();
            _slavePage?.Reload();
            _processDataPage?.Reload();
            _coeOnlinePage?.Reload();
        }

        public override void Save(bool bCommit)
        {
            _slavePage?.Save(bCommit);
            _processDataPage?.Save(bCommit);
            _coeOnlinePage?.Save(bCommit);
        }
    }

    /// <summary>Gives the EtherCAT slave editor for the slave connector (module type 65, child) of a device.</summary>
    [TypeGuid("{6E1F4A28-93C5-4B7D-8A02-5D3E7B9C1F46}")]
    public class EthercatSlaveConnectorEditorFactory : IConnectorEditorFactory
    {
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            return connector != null && connector.ModuleType == ETCHelper.SLAVE_MODULE_TYPE && connector.ConnectorRole == ConnectorRole.Child ? 1 : -1;
        }

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new EthercatSlaveConnectorEditor();
        }
    }
}
