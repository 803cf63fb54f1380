// Stand-in of the host (IDE core): a controller connection that tells the size of its communication buffer (read through IOnlineDevice9.CommunicationBufferSize).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ICommunicationBufferDevice
    {
        /// <summary>The number of bytes one request or reply may carry.</summary>
        int BufferSize { get; }
    }
}
