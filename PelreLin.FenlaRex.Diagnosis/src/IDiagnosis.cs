// Written for this build (050's own code, not shipped): the diagnosis entry of one device (or one connector of a device), as its callers use it.
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>Raised when a diagnosis entry's message or status changed.</summary>
    public delegate void DiagnosisUpdateHandler(IDiagnosis diagnosis);

    /// <summary>
    /// One device's (or connector's) diagnosis: its identity in the project, its life-sign parameter, the raw diagnosis
    /// message last read from the controller and the module status the controller reports.
    /// </summary>
    public interface IDiagnosis : IEquatable<IDiagnosis>, IComparable<IDiagnosis>
    {
        string Category { get; }
        int ConnectorId { get; }
        IDeviceIdentification DeviceIdentification { get; }
        string DeviceName { get; }
        IMetaObjectStub MetaObjeStub { get; }
        Guid ObjectGuid { get; }
        IParameter2 Parameter { get; }
        string RawMessage { get; }
        ModuleStatus Status { get; }
        string StatusMessage { get; }
        DateTime TimeStamp { get; }

        event DiagnosisUpdateHandler Changed;

        IOnlineVariable CreateOnlineVar(IParameter2 parameter, out bool canWatch);
        string GetAddress();
        string GetPosition();
        bool GetSortIndex(out int index);
        void SetRawMessage(string rawMsg, DateTime timeStamp);
        void UpdateModuleStatus(IDeviceController3 deviceController);
    }

    /// <summary>A diagnosis whose message is read from a PDO of the device (over CoE) instead of its life-sign parameter.</summary>
    public interface IDiagnosis2 : IDiagnosis
    {
        ReadPDODeviceInfo ReadPDODeviceInfo { get; }
    }
}
