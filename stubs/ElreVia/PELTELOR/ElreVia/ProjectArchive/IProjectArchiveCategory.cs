// Stand-in of the host (IDE core) type IProjectArchiveCategory: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>A category of files that a project archive can hold for a project (e.g. its device descriptions).</summary>
    public interface IProjectArchiveCategory
    {
        IEnumerable<string> GetArchiveItemIds(int nProjectHandle);

        void SaveArchiveItem(int nProjectHandle, string stItemId, Stream stream);

        /// <summary>Writes the item read from the stream for the project file being extracted; false aborts the extraction.</summary>
        bool ExtractArchiveItem(string stProjectFilePath, string stItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler);

        /// <summary>Called once after an extraction with every id extracted for the category.</summary>
        void FinishArchiveItems(string stProjectFilePath, string[] stItemIds);
    }
}
