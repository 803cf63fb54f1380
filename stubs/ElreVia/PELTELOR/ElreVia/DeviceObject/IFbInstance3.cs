// Stand-in of the host (IDE core) type IFbInstance3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A function block instance of a driver, third version: the function block of the device's diagnosis.</summary>
    public interface IFbInstance3 : IFbInstance
    {
        /// <summary>The function block that diagnoses the device; null or empty when the driver names none.</summary>
        string FbNameDiag { get; }
    }
}
