// Stand-in of the host (IDE core) type Severity: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>How grave a message is.</summary>
    public enum Severity
    {
        FatalError,
        Error,
        Warning,
        Information,
        Text,
        Script
    }
}
