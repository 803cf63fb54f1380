// Stand-in of the host (IDE core) type VarRefState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The state of a monitored variable reference.</summary>
    public enum VarRefState
    {
        /// <summary>Not monitored.</summary>
        Idle,
        /// <summary>Monitored: its value is current.</summary>
        Monitor,
        /// <summary>No particular state (nothing is wrong, nothing is pending).</summary>
        Normal,
        /// <summary>The variable is not monitored.</summary>
        NoMonitoring,
        /// <summary>Monitoring is asked for, the first value is still pending.</summary>
        Monitoring,
        /// <summary>The variable cannot be monitored.</summary>
        Error,
        /// <summary>The value is current.</summary>
        Ok,
        /// <summary>The request does not fit the controller's buffer or the memory read (147's and 016's raw data loader).</summary>
        BUFFER_OVERFLOW,
        /// <summary>The connection to the gateway was lost; monitoring is inhibited; the application was logged out (names 249 uses, added for this build).</summary>
        GatewayConnectionLost,
        Inhibit,
        LogoutPerformed,
        // Other names of the members above. Keep them last: a member added after them would take an existing value.
        Good = Ok,
        Valid = Ok,
        NotOnline = NoMonitoring,
        None = Normal,
        Bad = Error,
        NotMonitoredYet = Monitoring,
        NotLoggedIn = NoMonitoring,
        /// <summary>The value has been read from the device.</summary>
        VAR_READ = Ok,
        /// <summary>The watch is monitored and its value is current (004's spelling).</summary>
        Active = Ok,
        // Names 247 uses (added for this build): a watch with a valid value; no value since not logged in.
        RS_VALID = Ok,
        RS_NOTLOGGEDIN = NoMonitoring,
        // Names 056 uses (added for this build): a watch that cannot be monitored (an invalid one, or one of a write-only variable).
        Invalid = Error,
        WriteOnly = Error,
        // Names 035 uses (added for this build): a watch whose value is current.
        VALID = Ok,
        VAR_STATE_OK = Ok,
        // The name 119 uses (added for this build): the first value is still pending.
        Pending = Monitoring,
        // The name 249 uses (added for this build): the value is current.
        OK = Ok
    }
}
