// Stand-in of the host (IDE core) type ILicensingInitializationReporter2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Licensing
{
    public interface ILicensingInitializationReporter2 : ILicensingInitializationReporter
    {
        ReporterUsage Usage { get; set; }
    }
}
