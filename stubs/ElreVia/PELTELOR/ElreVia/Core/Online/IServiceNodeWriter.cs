// Stand-in of the host (IDE core) type IServiceNodeWriter: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A piece of a request that writes itself: its size and its bytes.</summary>
    public interface IServiceNodeWriter
    {
        int Size { get; }

        void WriteTo(BinaryWriter writer);
    }
}
