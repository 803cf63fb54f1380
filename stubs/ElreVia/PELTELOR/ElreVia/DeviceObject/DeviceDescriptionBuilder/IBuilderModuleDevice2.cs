// Stand-in of the host (IDE core) type IBuilderModuleDevice2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A later version of the builder's module device. (Members are added as callers need them.)</summary>
    public interface IBuilderModuleDevice2 : IBuilderModuleDevice
    {
    }
}
