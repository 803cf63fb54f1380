// Stand-in of the host (IDE core) type IVariableMapping2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of a variable mapping of a channel (the stand-in's mappings are of it). (Members are added as callers need them.)</summary>
    public interface IVariableMapping2 : IVariableMapping
    {
    }
}
