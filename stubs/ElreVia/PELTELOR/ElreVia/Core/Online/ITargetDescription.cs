// Stand-in of the host (IDE core) type ITargetDescription: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A controller found on the network behind a gateway.</summary>
    public interface ITargetDescription
    {
        string Name { get; }

        IDeviceAddress Address { get; }
    }
}
