// Stand-in of the host (IDE core) type StorageSizeLimit: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A storage file limited to a size.</summary>
    [TypeGuid("{5C07B2E9-E4A1-4D38-8B6F-90C3A15D7E42}")]
    public class StorageSizeLimit : GenericObject2, IStorageSizeLimit
    {
        [DefaultSerialization("MaxSize")]
        public ulong MaxSize { get; set; }

        [DefaultSerialization("SizeUnit")]
        public StorageSizeUnit SizeUnit { get; set; }

        public FileLimit Type
        {
            get { return FileLimit.MaximumStorage; }
        }

        public ulong Value
        {
            get { return MaxSize; }
        }

        public StorageSizeUnit Unit
        {
            get { return SizeUnit; }
        }
    }
}
