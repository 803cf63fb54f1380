// Stand-in of the host (IDE core) type IBuilderModule: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A module reference of a description being built. (Members are added as callers need them.)</summary>
    public interface IBuilderModule
    {
    }
}
