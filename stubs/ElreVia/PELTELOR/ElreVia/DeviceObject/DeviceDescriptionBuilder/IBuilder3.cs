// Stand-in of the host (IDE core) type IBuilder3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>The builder as the EtherCAT converter (part 023) takes it (no member of its own is called).</summary>
    public interface IBuilder3 : IBuilder2
    {
    }
}
