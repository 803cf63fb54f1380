// Stand-in of the host (IDE core) type IScannerBusPositionIndependent: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>Marks a scanner whose devices have no position on the bus: the dialog keeps them in the order found.</summary>
    public interface IScannerBusPositionIndependent
    {
    }
}
