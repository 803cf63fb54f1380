// Stand-in of the host (IDE core) type FSILValue : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>Values of F_SIL (their PROFIsafe codes).</summary>
    public enum FSILValue : ushort
    {
        SIL1 = 0,
        SIL2 = 1,
        SIL3 = 2,
        NoSIL = 3
    }
}
