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
        /// <summary>Yes, Yes to all, No, No to all.</summary>
        YesYesAllNoNoAll,
        /// <summary>The name 256 uses.</summary>
        OkCancel = OKCancel,
        // Names 034 uses (added for this build).
        YESNO = YesNo,
        /// <summary>The name 003 uses.</summary>
        Ok = OK,
        /// <summary>Yes, No and a third button, More (the name 161 uses).</summary>
        YesNoMore = 100
    }
}
