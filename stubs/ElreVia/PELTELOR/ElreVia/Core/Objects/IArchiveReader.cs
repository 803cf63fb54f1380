// Stand-in of the host (IDE core) type IArchiveReader: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Reads back an archivable object that an archive writer wrote.</summary>
    public interface IArchiveReader
    {
        void Initialize(Stream stream);

        IArchivable Load();
    }
}
