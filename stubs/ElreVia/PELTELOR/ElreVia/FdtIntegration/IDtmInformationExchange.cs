// Stand-in of the host (IDE core) type IDtmInformationExchange: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>What the FDT integration tells other plug-ins about one device type of an installed DTM. (Members are added as callers need them.)</summary>
    public interface IDtmInformationExchange
    {
    }
}
