// Stand-in of the host (IDE core) type ISharedDataStorage: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The string and schema tables that several archives of one file share.</summary>
    public interface ISharedDataStorage
    {
        /// <summary>Writes the string table and the schema table.</summary>
        void Save(System.IO.Stream stringTable, System.IO.Stream schemaTable);
    }
}
