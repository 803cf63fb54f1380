// Stand-in of the host (IDE core) type PromptOverwriteResult: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>The answer to an overwrite prompt during an archive extraction.</summary>
    public enum PromptOverwriteResult
    {
        Yes,
        No,
        YesToAll,
        NoToAll,
        Cancel,
        Abort,
        Overwrite,
        Skip,
        Ignore
    }
}
