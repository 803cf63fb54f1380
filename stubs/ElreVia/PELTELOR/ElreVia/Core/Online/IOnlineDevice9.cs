// Stand-in of the host (IDE core) type IOnlineDevice9: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice9 : IOnlineDevice
    {
        /// <summary>The entries of the device log.</summary>
        PELTELOR.ElreVia.Core.ILoggerEntries[] ReadLoggerEntries();

        /// <summary>The name of the runtime component, or null when the device does not know it.</summary>
        string ReadComponentName(uint cmpId);
    }
}
