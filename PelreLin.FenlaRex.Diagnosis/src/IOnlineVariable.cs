// Written for this build (050's own code, not shipped): the online value behind a diagnosis (a monitored variable or a CoE parameter read over the bus).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.Diagnosis
{
    public interface IOnlineVariable
    {
        IOnlineVarRef OnlineVarRef { get; set; }
        ICoEParameter CoEParameter { get; set; }
        bool AutoUpdate { get; set; }
        event EventHandler<IOnlineVariable> Changed;
        void Release();
        void ResumeMonitoring();
        void SuspendMonitoring();
    }

    /// <summary>A CoE object of a slave read online (a PDO's diagnosis value).</summary>
    public interface ICoEParameter
    {
        /// <summary>The value last read (text); empty before the first read.</summary>
        string CurrentValue { get; }
        /// <summary>While true, the value is read again and again; otherwise once each time monitoring resumes.</summary>
        bool AutoUpdate { get; set; }
        event EventHandler<ICoEParameter> PDOValueChanged;
        void Release();
        void ResumeMonitoring();
        void SuspendMonitoring();
    }
}
