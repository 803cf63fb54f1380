// Stand-in of the host (IDE core) type IDtmCatalogManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>Keeps the devices of the installed DTMs in the device repository (part 161's catalogue helper implements it).</summary>
    public interface IDtmCatalogManager
    {
        /// <summary>Renews the DTM catalogue and makes a device description for each device type of its DTMs.</summary>
        void InstallDtmsToDeviceRepository();
    }
}
