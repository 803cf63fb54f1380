// Stand-in of the host (IDE core) type Severity: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>How grave a message is; one flag each, so that a mask selects several (e.g. when reading messages).</summary>
    [System.Flags]
    public enum Severity : uint
    {
        FatalError = 1,
        /// <summary>The name 256 uses for a fatal error.</summary>
        CriticalError = FatalError,
        Error = 2,
        Warning = 4,
        Information = 8,
        /// <summary>The name 161 uses.</summary>
        Info = Information,
        Text = 16,
        Script = 32,
        Exception = 64,
        Abort = 128,
        Failure = 256,
        /// <summary>A success message (the name 202 uses; added for this build).</summary>
        Success = 512,
        /// <summary>A message for the developers of a plug-in (the visual editor's browser log; added for this build, 138).</summary>
        Development = 1024,
        /// <summary>No severity given (added for this build, for 119).</summary>
        Undefined = 0
    }
}
