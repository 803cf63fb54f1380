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
        unknown = Unknown
    }
}
