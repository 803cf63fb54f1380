using System.Runtime.Remoting.Channels;

namespace PelreLin.FenlaRex.ScriptEngineStub
{
    /// <summary>
    /// Server formatter of the HTTP channel for XML-RPC: puts an XmlRpcServerFormatterSink in
    /// front of the channel's dispatch sink.
    /// </summary>
    internal class XmlRpcServerFormatterSinkProvider : IServerChannelSinkProvider
    {
        public IServerChannelSinkProvider Next { get; set; }

        public IServerChannelSink CreateSink(IChannelReceiver channel)
        {
            IServerChannelSink next = Next != null ? Next.CreateSink(channel) : null;
            return new XmlRpcServerFormatterSink(next);
        }

        public void GetChannelData(IChannelDataStore channelData)
        {
        }
    }
}
