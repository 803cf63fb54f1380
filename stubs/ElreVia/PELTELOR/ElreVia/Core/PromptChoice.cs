// Stand-in of the host (IDE core) type PromptChoice: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>The responses a prompt offers.</summary>
    public enum PromptChoice
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel,
        RetryCancel,
        AbortRetryIgnore,
        /// <summary>The name 256 uses.</summary>
        OkCancel = OKCancel
    }
}
