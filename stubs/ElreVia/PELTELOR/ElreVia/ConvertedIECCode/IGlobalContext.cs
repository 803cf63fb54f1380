// Stand-in of the host (IDE core) type IGlobalContext: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ConvertedIECCode
{
    /// <summary>The global context in which converted IEC code runs. (Members are added as parts need them.)</summary>
    public interface IGlobalContext
    {
    }
}
