// Stand-in of the host (IDE core) type IParameter2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A parameter with its role in the device's diagnosis.</summary>
    public interface IParameter2 : IParameter
    {
        DiagType DiagType { get; }
    }
}
