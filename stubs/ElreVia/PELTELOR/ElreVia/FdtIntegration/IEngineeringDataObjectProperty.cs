// Stand-in of the host (IDE core) type IEngineeringDataObjectProperty: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>A property of a device object that holds the engineering data of its DTM or topology node.</summary>
    public interface IEngineeringDataObjectProperty : PELTELOR.ElreVia.Core.Objects.IObjectProperty
    {
        byte[] EngineeringData { get; set; }
    }
}
