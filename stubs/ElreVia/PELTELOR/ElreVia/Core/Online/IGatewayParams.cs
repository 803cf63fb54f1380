// Stand-in of the host (IDE core) type IGatewayParams: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The parameters of a gateway driver, by parameter id.</summary>
    public interface IGatewayParams
    {
        object this[long lParamId] { get; set; }

        /// <summary>The ids of the parameters that have a value.</summary>
        long[] Ids { get; }
    }
}
