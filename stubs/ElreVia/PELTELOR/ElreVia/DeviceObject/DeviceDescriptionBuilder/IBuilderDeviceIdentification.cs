// Stand-in of the host (IDE core) type IBuilderDeviceIdentification: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A device identification made by the device description builder. (Members are added as callers need them.)</summary>
    public interface IBuilderDeviceIdentification
    {
    }
}
