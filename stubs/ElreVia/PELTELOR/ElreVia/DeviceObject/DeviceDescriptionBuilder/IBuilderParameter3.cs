// Stand-in of the host (IDE core) type IBuilderParameter3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A later version of the builder's parameter. (Members are added as callers need them.)</summary>
    public interface IBuilderParameter3 : IBuilderParameter2
    {
    }
}
