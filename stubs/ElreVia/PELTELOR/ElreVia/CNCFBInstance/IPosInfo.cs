// Stand-in of the host (IDE core) type IPosInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>Constants of a path position: the bits of its AUXDATA word (which axes a position sets).</summary>
    public static class IPosInfo
    {
        public enum AUXDATA : ushort
        {
            aaux_setxx = 0x0001,
            aaux_setyy = 0x0002,
            aaux_setzz = 0x0004,
            aaux_setxa = 0x0008,
            aaux_setya = 0x0010,
            aaux_setzb = 0x0020,
            aaux_setzp = 0x0040,
            aaux_setxq = 0x0080,
            aaux_setzu = 0x0100,
            aaux_setyv = 0x0200,
            aaux_setzw = 0x0400
        }
    }
}
