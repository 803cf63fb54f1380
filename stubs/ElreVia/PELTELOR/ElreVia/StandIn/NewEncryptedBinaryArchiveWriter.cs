// Stand-in of the host (IDE core) type NewEncryptedBinaryArchiveWriter: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's newer encrypted binary archive writer (created by its type guid), whose archives may share their string and schema tables. The
    /// stand-in uses the format of its plain binary archive, which keeps every string in the archive itself, so the
    /// shared storage it creates stays empty.
    /// </summary>
    [TypeGuid("{7d5b0bc9-d106-49e3-8d91-3546e25cf0a7}")]
    public class NewEncryptedBinaryArchiveWriter : BinaryArchiveWriter, IArchiveWriter4
    {
        public ISharedDataStorage CreateSharedDataStorage()
        {
            return new SharedDataStorage();
        }

        public void Save(IArchivable obj, ISharedDataStorage sharedDataStorage)
        {
            Save(obj);
        }

        /// <summary>Kept for the caller: the stand-in's archive stores every collection in one form.</summary>
        public bool ForceNonGenericCollectionSerialization { get; set; }
    }
}
