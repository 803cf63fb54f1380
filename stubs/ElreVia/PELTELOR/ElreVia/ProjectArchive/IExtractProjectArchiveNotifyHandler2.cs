// Stand-in of the host (IDE core) type IExtractProjectArchiveNotifyHandler2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>A notify handler that is told which kind of content is being extracted and when the extraction ends.</summary>
    public interface IExtractProjectArchiveNotifyHandler2 : IExtractProjectArchiveNotifyHandler
    {
        /// <summary>The name of the content being extracted (the project, the additional files or an archive category); null outside.</summary>
        string CurrentCategory { get; set; }

        void Finish();
    }
}
