// Stand-in of the host (IDE core) type FCheckiParValue : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>Values of F_Check_iPar (their PROFIsafe codes).</summary>
    public enum FCheckiParValue : ushort
    {
        NoCheck = 0,
        Check = 1
    }
}
