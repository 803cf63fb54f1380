// Stand-in of the host (IDE core) type IOnlineVarRef: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A monitored variable of an online application. Implemented by parts (182): a member added here must be in every implementer.</summary>
    public interface IOnlineVarRef
    {
        IExpression Expression { get; }

        VarRefState State { get; }

        /// <summary>The last value read (null before the first one).</summary>
        object Value { get; }

        /// <summary>When the last value was read.</summary>
        System.DateTime Timestamp { get; }

        event OnlineVarRefEventHandler Changed;

        void SuspendMonitoring();

        void ResumeMonitoring();

        /// <summary>Ends the monitoring for good.</summary>
        void Release();

        bool Forced { get; }

        byte[] RawValue { get; }

        /// <summary>The value prepared to be written or forced; null when none.</summary>
        object PreparedValue { get; set; }
    }
}
