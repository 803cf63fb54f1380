// Stand-in of the host (IDE core) type IDeviceDescription2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the device description interface; part 176's descriptions implement it. (Its members are not on IDeviceDescription because the test doubles of several parts implement that one.)</summary>
    public interface IDeviceDescription2 : IDeviceDescription
    {
        /// <summary>The attributes of the device (of its device object); null when there is none.</summary>
        IDeviceAttributesCollection Attributes { get; }

        /// <summary>The connectors the description gives a device.</summary>
        IConnectorCollection Connectors { get; }
    }
}
