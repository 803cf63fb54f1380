// Stand-in of the host (IDE core) type IBuilder2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A later version of the device description builder: it makes the description's device.</summary>
    public interface IBuilder2 : IBuilder
    {
        /// <summary>The device of the description (hidden in the catalogue when asked).</summary>
        IBuilderDevice2 CreateDevice2(bool bHideInCatalogue, IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo);
    }
}
