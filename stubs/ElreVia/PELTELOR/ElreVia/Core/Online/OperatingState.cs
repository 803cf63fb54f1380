// Stand-in of the host (IDE core) type OperatingState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The operating state of a controller or application.</summary>
    [System.Flags]
    public enum OperatingState
    {
        /// <summary>The application stopped on an exception.</summary>
        Exception = 0x1,
        ExceptionOccurred = Exception,
        // Names 034 uses (added for this build).
        None = 0,
        Run = 0x2,
        /// <summary>The application is being logged out (the name 161 uses).</summary>
        Logout = 0x100
    }
}
