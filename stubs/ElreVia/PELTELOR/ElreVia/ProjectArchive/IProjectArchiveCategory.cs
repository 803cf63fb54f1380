// Stand-in of the host (IDE core) type IProjectArchiveCategory: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>A category of files that a project archive can hold for a project (e.g. its device descriptions).</summary>
    public interface IProjectArchiveCategory
    {
        string[] GetArchiveItemIds(int nProjectHandle);

        void SaveArchiveItem(int nProjectHandle, string stItemId, Stream stream);
    }
}
