// Stand-in of the host (IDE core) type IBuilderStringRef: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A string reference made by the device description builder. (Members are added as callers need them.)</summary>
    public interface IBuilderStringRef
    {
    }
}
