// Stand-in of the host (IDE core) type IParameterSet2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterSet2 : IParameterSet
    {
    }
}
