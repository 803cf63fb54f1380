// Stand-in of the host (IDE core) type SharedDataStorage: a plain replacement so the parts compile and run; not the real host.
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The shared string and schema tables of the stand-in's archives: its archives keep their strings themselves, so the tables are empty.</summary>
    internal class SharedDataStorage : ISharedDataStorage
    {
        public void Save(Stream stringTable, Stream schemaTable)
        {
        }
    }
}
