// Stand-in of the host (IDE core) type ShortWrapper: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ConvertedIECCode
{
    /// <summary>An IEC INT passed by reference (VAR_IN_OUT / output) to converted code.</summary>
    public class ShortWrapper
    {
        public short value;
    }
}
