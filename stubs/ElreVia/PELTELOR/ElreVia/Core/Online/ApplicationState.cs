// Stand-in of the host (IDE core) type ApplicationState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The state of an application on the controller.</summary>
    public enum ApplicationState
    {
        None,
        Run,
        Stop,
        Exception,
        Simulation,
        /// <summary>The names 260 uses: the application halted on a breakpoint, and in error (an exception).</summary>
        BreakpointReached,
        /// <summary>The application runs step by step in the debugger, or one cycle at a time (names 265 uses).</summary>
        DebugStep,
        SingleCycle,
        /// <summary>The state is not known (yet) to the online layer.</summary>
        Unknown,
        Error = Exception,
        HaltAtBreakpoint = BreakpointReached,
        /// <summary>The other names 253 uses for the same states.</summary>
        Running = Run,
        Stopped = Stop,
        HaltOnBreakpoint = BreakpointReached,
        none = None,
        run = Run,
        stop = Stop,
        halt_on_bp = BreakpointReached,
        unknown = Unknown,
        /// <summary>The application is being started, loaded to or unloaded from the controller (the names 161 uses).</summary>
        Starting = 100,
        Loading = 101,
        Unloading = 102,
        // Names 004 uses (added for this build).
        ApplicationRunning = Run,
        ApplicationStopped = Stop,
        /// <summary>The application is logged in (the state 038's CoE editor asks for; numbered apart by this build).</summary>
        LoggedIn = 103
    }
}
