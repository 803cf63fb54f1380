// Stand-in of the host (IDE core): IOnlineDevice9.CommunicationBufferSize as an extension member (the interface has implementers in the repository without it).
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>
    /// The size of the communication buffer of a controller connection. A device that tells it (an
    /// <see cref="ICommunicationBufferDevice"/>) gives its own; the stand-in's other devices exchange services in
    /// memory, so the largest service a tagged request can carry bounds them (64 KiB).
    /// </summary>
    public static class OnlineDeviceCommunicationBuffers
    {
        public const int MaxServiceSize = 0x10000;

        extension(IOnlineDevice9 device)
        {
            /// <summary>The number of bytes one request or reply may carry.</summary>
            public int CommunicationBufferSize
            {
                get { return (device as ICommunicationBufferDevice)?.BufferSize ?? MaxServiceSize; }
            }
        }
    }
}
