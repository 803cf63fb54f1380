// Stand-in of the host (IDE core) type IDeviceAddress2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A device address that also names the node it was made for while the address is in use.</summary>
    public interface IDeviceAddress2 : IDeviceAddress
    {
        string VolatileNodeName { get; set; }
    }
}
