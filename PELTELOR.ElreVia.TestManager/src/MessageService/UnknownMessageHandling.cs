// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
namespace PELTELOR.ElreVia.TestManager.MessageService
{
    /// <summary>What happens to a message that no expected pattern matches.</summary>
    public enum UnknownMessageHandling
    {
        Accept,
        Reject,
        Forward,
        Unexpected,
        AcceptIfNotExpected,
        AssertIfNotExpected,
        UseDefaultResultIfNotExpected,
        ForwardToPreviousService,
        /// <summary>The names 254 uses (its load-project and message handler pages).</summary>
        Ignore,
        ReportAnError,
        Acknowledge,
        CancelCheck,
        CheckRecursively,
        Error,
        SendResult,
        /// <summary>The names 256 uses.</summary>
        Silent,
        UseDefaultResult
    }
}
