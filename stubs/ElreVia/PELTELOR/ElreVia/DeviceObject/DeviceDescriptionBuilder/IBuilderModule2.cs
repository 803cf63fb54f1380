// Stand-in of the host (IDE core) type IBuilderModule2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A later version of the builder's module reference. (Members are added as callers need them.)</summary>
    public interface IBuilderModule2 : IBuilderModule
    {
    }
}
