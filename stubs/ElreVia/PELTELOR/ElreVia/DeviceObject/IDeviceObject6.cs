// Stand-in of the host (IDE core) type IDeviceObject6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the device interface. (Members are added as parts need them; these are not on IDeviceObject because the test doubles of many parts implement that one.)</summary>
    public interface IDeviceObject6 : IDeviceObject5
    {
        /// <summary>The name space of the device's name (that of the device object factory); Guid.Empty for a module of another device.</summary>
        System.Guid Namespace { get; }

        /// <summary>The attributes of the device.</summary>
        IDeviceAttributesCollection Attributes { get; }

        /// <summary>The custom items of the device.</summary>
        ICustomItemList CustomItems { get; }
    }
}
