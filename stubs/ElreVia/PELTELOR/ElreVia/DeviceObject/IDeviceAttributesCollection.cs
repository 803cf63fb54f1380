// Stand-in of the host (IDE core) type IDeviceAttributesCollection: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The attributes of a device.</summary>
    public interface IDeviceAttributesCollection : IEnumerable
    {
        /// <summary>The value of the attribute; null when the device has none of that name. Set: the device holds the value.</summary>
        string this[string stName] { get; set; }
    }
}
