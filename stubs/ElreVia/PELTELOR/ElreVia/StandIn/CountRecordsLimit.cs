// Stand-in of the host (IDE core) type CountRecordsLimit: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A storage file limited to a number of records.</summary>
    [TypeGuid("{A3D94E27-5B18-4C6F-92E0-7D1B84F6C359}")]
    public class CountRecordsLimit : GenericObject2, ICountRecordsLimit
    {
        [DefaultSerialization("MaxRecords")]
        public ulong MaxRecords { get; set; }

        public FileLimit Type
        {
            get { return FileLimit.CountRecords; }
        }

        public ulong Value
        {
            get { return MaxRecords; }
        }

        public StorageSizeUnit Unit
        {
            get { return StorageSizeUnit.Byte; }
        }
    }
}
