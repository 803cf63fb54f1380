// Stand-in of the host (IDE core) type IOnlineDevice10: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A later version of the controller connection. (Members are added as parts need them.)</summary>
    public interface IOnlineDevice10 : IOnlineDevice3
    {
        /// <summary>The device object this connection belongs to.</summary>
        System.Guid DeviceObjectGuid { get; }
    }
}
