// Stand-in of the host (IDE core) type IScanParameter: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>A parameter of a device found by a scan: its value as the bytes read (little endian).</summary>
    public interface IScanParameter
    {
        BinaryReader Data { get; }
    }
}
