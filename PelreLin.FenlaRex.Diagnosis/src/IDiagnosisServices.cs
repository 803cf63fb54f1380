// Written for this build (050's own code, not shipped): the diagnosis services (message parsers, message database, updater, builder) as their callers use them.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>Reads the error id (and slot) out of a diagnosis entry's raw message.</summary>
    public interface IDiagnosisMessageParser
    {
        /// <summary>How well this parser fits the entry (higher is better); -1 when it does not.</summary>
        int Match(IDiagnosis diagnosis);
        bool TryParse(IDiagnosis diagnosis, out long errorId);
        bool TryGetSlotIndex(IDiagnosis diagnosis, out string slotIndex);
    }

    /// <summary>The texts of one diagnosis: cause, condition, corrective action and how to clear it.</summary>
    public interface IDiagnosisMessage
    {
        string Cause { get; }
        string Condition { get; }
        string CorrectiveAction { get; }
        string HowToClear { get; }
        string LanguageId { get; }
        string Message { get; }
    }

    /// <summary>One entry of the diagnosis database: a category, the device ids it applies to, an error code and its message.</summary>
    public interface IDiagnosisInfo
    {
        string Category { get; }
        IList<string> DeviceIds { get; }
        string ErrorCode { get; }
        IDiagnosisMessage Message { get; }
    }

    /// <summary>The diagnosis database: messages by device and error id, and by module status.</summary>
    public interface IDiagnosisDB
    {
        IDiagnosisMessage GetDiagnosisMessage(IDeviceIdentification deviceId, long errorId);
        IDiagnosisMessage GetDiagnosisMessage(ModuleStatus moduleStatus);
    }

    /// <summary>Keeps the diagnosis entries' online values and module status up to date.</summary>
    public interface IDiagnosisUpdater
    {
        void Add(IDiagnosis diagnosis);
        void AddRange(IList<IDiagnosis> diagnosisList);
        void Clear();
        bool Contains(IDiagnosis diagnosis);
        void Remove(IDiagnosis diagnosis);
        void Update(bool autoUpdate);
        void Stop();
        int Count { get; }
    }

    /// <summary>Collects the diagnosis entries of a device and the devices below it.</summary>
    public interface IDiagnosisBuilder
    {
        void GetDiagnosis(Guid objectGuid, IList<IDiagnosis> diagnosisList);
        void GetDiagnosis(IPSNode deviceNode, IList<IDiagnosis> diagnosisList);
    }

    /// <summary>The diagnosis view as the family's views are: it can be disposed.</summary>
    public interface IDiaView : IDisposable
    {
    }
}
