// Stand-in of the host (IDE core) type PromptErrorResult: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>The answer to an error during an archive extraction: abort it, or go on with the next entry.</summary>
    public enum PromptErrorResult
    {
        Abort,
        Ignore
    }
}
