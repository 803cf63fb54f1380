// Written for this build (050's own code, not shipped): the diagnosis entry of a device or connector that has a life-sign
// parameter; the device-specific entries (built-in I/O, local bus, EtherCAT master and slaves) derive from it.
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia;

namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>
    /// A device's (or connector's) diagnosis: the category is the device's visible type name (e.g. "Ethercat:Slave"),
    /// the raw message is the life-sign parameter's online value, the status is the module status the controller reports.
    /// Two entries are the same when they name the same object and connector.
    /// </summary>
    public class DiagnosisBase : IDiagnosis
    {
        protected readonly IDeviceObject _deviceObject;
        protected readonly IConnector _connector;
        protected readonly IMetaObjectStub _metaObjectStub;
        protected readonly IObjectManager10 _objMgr;
        protected readonly IDeviceTypeTranslater _devTypeTranslater;
        private string _rawMessage = string.Empty;
        private DateTime _timeStamp = DateTime.Now;

        public DiagnosisBase(IDeviceObject deviceObject, IParameter2 parameter,
            IConnector connector = null,
            IObjectManager10 objMgr = null,
            IDeviceTypeTranslater devTypeTranslater = null)
        {
            _deviceObject = deviceObject ?? throw new ArgumentNullException(nameof(deviceObject));
            Parameter = parameter;
            _connector = connector;
            _objMgr = objMgr;
            _devTypeTranslater = devTypeTranslater;
            _metaObjectStub = deviceObject.MetaObject;
            DeviceIdentification = deviceObject.DeviceIdentification;
            Category = (devTypeTranslater ?? APEnvironment.DeviceTypeTranslater).GetVisibleTypeName(DeviceIdentification) ?? string.Empty;
            Status = ModuleStatus.DSUndefined;
            StatusMessage = string.Empty;
        }

        public string Category { get; protected set; }

        public int ConnectorId => _connector != null ? _connector.ConnectorId : -1;

        public IDeviceIdentification DeviceIdentification { get; }

        public virtual string DeviceName => _metaObjectStub != null ? _metaObjectStub.Name : string.Empty;

        public IMetaObjectStub MetaObjeStub => _metaObjectStub;

        public Guid ObjectGuid => _metaObjectStub != null ? _metaObjectStub.ObjectGuid : Guid.Empty;

        public IParameter2 Parameter { get; }

        /// <summary>The object dictionary item a PDO diagnosis reads (set by the builder).</summary>
        public IODTreeItemObject ItemObject { get; set; }

        public string RawMessage => _rawMessage;

        public ModuleStatus Status { get; private set; }

        public string StatusMessage { get; private set; }

        public DateTime TimeStamp => _timeStamp;

        public event DiagnosisUpdateHandler Changed;

        /// <summary>The online value of the life-sign parameter: watched when the parameter can be watched online.</summary>
        public virtual IOnlineVariable CreateOnlineVar(IParameter2 parameter, out bool canWatch)
        {
            var variable = new OnlineVariable();
            var element = parameter as IDataElement2;
            canWatch = element != null && element.CanWatch;
            if (canWatch)
            {
                variable.OnlineVarRef = element.CreateWatch();
                canWatch = variable.OnlineVarRef != null;
            }
            return variable;
        }

        public virtual string GetAddress() => string.Empty;

        public virtual string GetPosition() => string.Empty;

        /// <summary>The position of the device among its siblings in the device tree; false when it is not in the tree.</summary>
        public virtual bool GetSortIndex(out int index)
        {
            index = -1;
            var node = FindNode(ObjectGuid);
            if (node == null || node.ParentNode == null)
                return false;
            index = node.Index;
            return index >= 0;
        }

        public void SetRawMessage(string rawMsg, DateTime timeStamp)
        {
            _rawMessage = rawMsg ?? string.Empty;
            _timeStamp = timeStamp;
            Changed?.Invoke(this);
        }

        /// <summary>Reads the module status the controller reports for this device (and connector); no report, no change.</summary>
        public void UpdateModuleStatus(IDeviceController3 deviceController)
        {
            if (deviceController == null || _metaObjectStub == null)
                return;
            if (!deviceController.GetModuleStatus(_metaObjectStub.ProjectHandle, _metaObjectStub.ObjectGuid, ConnectorId, out ModuleStatus status))
                return;
            Status = status;
            StatusMessage = DiagnosisDB.GetStatusMessage(status);
            Changed?.Invoke(this);
        }

        protected IPSNode FindNode(Guid objectGuid) => APEnvironment.PSHelper.FindNode(objectGuid);

        public bool Equals(IDiagnosis other) => other != null && other.ObjectGuid == ObjectGuid && other.ConnectorId == ConnectorId;

        public override bool Equals(object obj) => Equals(obj as IDiagnosis);

        public override int GetHashCode() => ObjectGuid.GetHashCode() ^ ConnectorId;

        /// <summary>Ordered by device name, then connector.</summary>
        public int CompareTo(IDiagnosis other)
        {
            if (other == null)
                return 1;
            int byName = string.Compare(DeviceName, other.DeviceName, StringComparison.Ordinal);
            return byName != 0 ? byName : ConnectorId.CompareTo(other.ConnectorId);
        }
    }
}
