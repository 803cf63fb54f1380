// Stand-in of the host (IDE core) type IBuilderComponent2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A later version of the builder's component. (Members are added as callers need them.)</summary>
    public interface IBuilderComponent2 : IBuilderComponent
    {
    }
}
