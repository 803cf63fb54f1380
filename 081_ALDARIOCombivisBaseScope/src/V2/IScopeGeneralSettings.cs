using System;

namespace ALDARIO.Combivis.Base.Scope.V2
{
    /// <summary>
    /// Mode-dependent settings; only the settings object matching Mode is set.
    /// </summary>
    public interface IScopeGeneralSettings
    {
        ScopeMode Mode { get; }
        IOfflineSettings OfflineSettings { get; } // Set when Mode is Offline else null
        IOnlineTriggerSettings OnlineTriggerSettings { get; } // Set when Mode is Online else null
        string Title { get; set; }
        string Description { get; }
        bool IsLocked { get; }
        /// <summary>
        /// Null until a recording has started.
        /// </summary>
        DateTime? StartTime { get; }
    }
}
