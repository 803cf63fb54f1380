/*
 * Pairs an archive category with one item id, as ProjectArchive collects them for the archive
 * service; both are fixed at construction.
 */
using PELTELOR.ElreVia.ProjectArchive;

namespace PelreLin.FenlaRex.StartupCommand
{
    internal class ProjectArchiveItem : IProjectArchiveItem
    {
        private readonly IProjectArchiveCategory _category;
        private readonly string _stId;

        internal ProjectArchiveItem(IProjectArchiveCategory category, string stId)
        {
            _category = category;
            _stId = stId;
        }
        public IProjectArchiveCategory Category => _category;
        public string Id => _stId;
    }
}
