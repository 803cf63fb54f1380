// Written for this build: the base of the EtherCAT plug-in's connector editors (the editor of a master or slave connector in
// the host's device editor, which shows the editor's pages): the description helper of the edited device, its online state,
// its controller and its master.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.Ethercat
{
    public abstract class EthercatBaseEditor : IConnectorEditor
    {
        XMLFileHelper _xmlHelper;
        IConnectorEditorFrame _frame;

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _frame; }
            set
            {
                _frame = value;
                _xmlHelper = null;
            }
        }

        public int ConnectorId { get; set; }

        /// <summary>The editor's pages show the connector's parameters: the generic parameter page is not needed.</summary>
        public bool HideGenericEditor
        {
            get { return true; }
        }

        public abstract IEditorPage[] Pages { get; }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public abstract void Reload();

        public abstract void Save(bool bCommit);

        /// <summary>The description (ESI file) of the edited device.</summary>
        public XMLFileHelper XmlHelper
        {
            get
            {
                if (_xmlHelper == null && _frame != null)
                    _xmlHelper = new XMLFileHelper(_frame.GetAssociatedDeviceObject(false));
                return _xmlHelper;
            }
        }

        /// <summary>The online application the device editor shows (none offline).</summary>
        internal OnlineState OnlineState
        {
            get
            {
                IHasOnlineMode onlineMode = _frame?.Editor as IHasOnlineMode;
                return onlineMode != null ? onlineMode.OnlineState : default(OnlineState);
            }
        }

        /// <summary>Whether the device editor is online.</summary>
        internal bool IsOnline
        {
            get { return OnlineState.OnlineApplication != Guid.Empty; }
        }

        /// <summary>The controller the edited device is below (the host of its I/O application); null when there is none.</summary>
        public IMetaObject GetHost()
        {
            IMetaObject device = _frame?.GetAssociatedDeviceObject(false)?.MetaObject;
            if (device == null)
                return null;
            IMetaObjectStub plc = APEnvironment.DeviceMgr.GetPlcDevice(device.ProjectHandle, device.ObjectGuid);
            return plc == null ? null : APEnvironment.ObjectMgr.GetObjectToRead(device.ProjectHandle, plc.ObjectGuid);
        }

        /// <summary>The connector of the master the edited device is below; null when there is none.</summary>
        public IConnector GetConnectorMaster()
        {
            IMetaObject device = _frame?.GetAssociatedDeviceObject(false)?.MetaObject;
            return device == null ? null : ETCHelper.GetConnectorMaster(device.ObjectGuid, device.ProjectHandle);
        }
    }
}
