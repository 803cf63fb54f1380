// Stand-in of the host (IDE core) type PromptResult: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>The response chosen in a prompt.</summary>
    public enum PromptResult
    {
        OK,
        Cancel,
        Yes,
        No,
        Abort,
        Retry,
        Ignore,
        /// <summary>No response (yet): the message was not answered.</summary>
        Unknown,
        /// <summary>The names 256 uses: no response, and OK.</summary>
        None = Unknown,
        Ok = OK,
        // Names 034 uses (added for this build).
        YES = Yes,
        NO = No,
        /// <summary>The third button of a Yes/No/More prompt (the names 161 uses).</summary>
        More = 100,
        /// <summary>An expected prompt the test leaves unanswered (the name 253's message service uses, added for this build).</summary>
        NotHandled = 101,
        /// <summary>No response expected or given (the name 259 uses).</summary>
        Undefined = Unknown
    }
}
