// Stand-in of the host (IDE core) type IBuilderDevice3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A later version of the builder's device. (Members are added as callers need them.)</summary>
    public interface IBuilderDevice3 : IBuilderDevice2
    {
    }
}
