// Stand-in of the host (IDE core) type IDeviceDescription3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the device description interface; part 176's descriptions implement it.</summary>
    public interface IDeviceDescription3 : IDeviceDescription2
    {
        /// <summary>The value of a functional attribute of the description (its Functional/Attribute element of that name), or null.</summary>
        string GetFunctionalAttribute(string stKey);
    }
}
