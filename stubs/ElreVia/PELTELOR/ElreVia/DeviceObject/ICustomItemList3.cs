// Stand-in of the host (IDE core) type ICustomItemList3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The custom items of a device or connector (039 asks for this version; it adds nothing its callers use).</summary>
    public interface ICustomItemList3 : ICustomItemList2
    {
    }
}
