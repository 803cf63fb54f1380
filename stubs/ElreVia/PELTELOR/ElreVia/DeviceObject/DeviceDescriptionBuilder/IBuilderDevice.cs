// Stand-in of the host (IDE core) type IBuilderDevice: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>The device of a description being built. (Members are added as callers need them.)</summary>
    public interface IBuilderDevice
    {
    }
}
