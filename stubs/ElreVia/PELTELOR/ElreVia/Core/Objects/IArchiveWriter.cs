// Stand-in of the host (IDE core) type IArchiveWriter: a plain replacement so the parts compile and run; not the real host.
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Writes an archivable object to a stream or file. Implemented by parts: a member added here must be in every implementer.</summary>
    public interface IArchiveWriter
    {
        void Initialize(string stFileName, Encoding encoding);

        void Initialize(Stream stream, Encoding encoding);

        void Save(IArchivable obj);
    }
}
