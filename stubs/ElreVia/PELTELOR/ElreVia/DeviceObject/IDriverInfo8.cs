// Stand-in of the host (IDE core) type IDriverInfo8: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Driver information with the controller's diagnosis switch for its devices.</summary>
    public interface IDriverInfo8 : IDriverInfo7
    {
        /// <summary>Whether diagnosis is enabled for the devices below the controller.</summary>
        bool EnableDiagnosis { get; set; }
    }
}
