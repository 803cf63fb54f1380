// Written for this build from its caller (ProjectArchiveService.LoadArchiveFile): the item found in an archive (not shipped).
namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>One item of an archive: its category and its id.</summary>
    class ProjectArchiveItem : IProjectArchiveItem
    {
        public ProjectArchiveItem(IProjectArchiveCategory category, string stId)
        {
            Category = category;
            Id = stId;
        }

        public IProjectArchiveCategory Category { get; private set; }

        public string Id { get; private set; }
    }
}
