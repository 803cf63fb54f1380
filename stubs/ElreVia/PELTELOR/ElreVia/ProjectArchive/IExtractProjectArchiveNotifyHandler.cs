// Stand-in of the host (IDE core) type IExtractProjectArchiveNotifyHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>Asks the caller of an archive extraction what to do with existing files and errors.</summary>
    public interface IExtractProjectArchiveNotifyHandler
    {
        PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText);

        PromptErrorResult PromptError(string stItemOrFile, string stReason);
    }
}
