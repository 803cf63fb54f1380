// Stand-in of the host (IDE core) type IParameterSet6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the parameter set. (Members are added as callers need them.)</summary>
    public interface IParameterSet6 : IParameterSet5
    {
    }
}
