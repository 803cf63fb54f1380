// Stand-in of the host (IDE core) type IDriverInfo14: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDriverInfo14 : IDriverInfo8
    {
        /// <summary>The names of the tasks the driver needs in the application (053's FoE task validator reads them); null: none.</summary>
        string[] RequiredTaskNames { get; }
    }
}
