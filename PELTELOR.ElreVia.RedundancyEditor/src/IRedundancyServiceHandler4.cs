// Written for this build: the interface the redundancy service client implements (its callers use the class or IRedundancyServiceHandler2).
namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancyServiceHandler4 : IRedundancyServiceHandler2
    {
    }
}
