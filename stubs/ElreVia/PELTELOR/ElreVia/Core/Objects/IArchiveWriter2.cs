// Stand-in of the host (IDE core) type IArchiveWriter2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An archive writer whose archives may share their string and schema tables.</summary>
    public interface IArchiveWriter2 : IArchiveWriter
    {
        /// <summary>A new shared storage for the tables of the archives written with it.</summary>
        ISharedDataStorage CreateSharedDataStorage();

        /// <summary>Writes the object, its tables going to the shared storage.</summary>
        void Save(IArchivable obj, ISharedDataStorage sharedDataStorage);
    }
}
