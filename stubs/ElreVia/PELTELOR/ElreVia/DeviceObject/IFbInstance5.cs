// Stand-in of the host (IDE core) type IFbInstance5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A function block instance of a driver, fifth version: the instance's base name (the name without the device prefix), which the user may change.</summary>
    public interface IFbInstance5 : IFbInstance3
    {
        string BaseName { get; set; }
    }
}
