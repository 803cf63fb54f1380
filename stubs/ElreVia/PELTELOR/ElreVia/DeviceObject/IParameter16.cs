// Stand-in of the host (IDE core) type IParameter16: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A parameter with a text its plug-in keeps with it (the driver's own information).</summary>
    public interface IParameter16 : IParameter12
    {
        string DriverSpecific { get; set; }
    }
}
