// Stand-in of the host (IDE core) type FCRCLengthValue : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>Values of F_CRC_Length (their PROFIsafe codes).</summary>
    public enum FCRCLengthValue : ushort
    {
        ThreeByteCrc = 0,
        FourByteCrc = 2
    }
}
