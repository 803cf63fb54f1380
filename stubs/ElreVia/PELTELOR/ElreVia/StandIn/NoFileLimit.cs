// Stand-in of the host (IDE core) type NoFileLimit: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A storage file without a limit.</summary>
    [TypeGuid("{1E6F4B83-9C25-4A70-B3D8-5F0A27C9E614}")]
    public class NoFileLimit : GenericObject2, IFileLimit
    {
        public FileLimit Type
        {
            get { return FileLimit.NoLimit; }
        }

        public ulong Value
        {
            get { return 0; }
        }

        public StorageSizeUnit Unit
        {
            get { return StorageSizeUnit.Byte; }
        }
    }
}
