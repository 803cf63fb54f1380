// Missing vendor code (Aldario.Com.DIN66019II), written for part 086: a channel over UDP.
using System.Net;
using System.Net.Sockets;

namespace Aldario.Com.DIN66019II
{
    /// <summary>A channel over UDP: each telegram and each answer is one datagram, to and from the device's host and port.</summary>
    internal class UdpPortTransport : IPortTransport
    {
        readonly UdpClient _client;
        readonly IPEndPoint _device;

        public UdpPortTransport(string host, ushort port)
        {
            IPAddress address;
            if (!IPAddress.TryParse(host, out address))
                address = Dns.GetHostAddresses(host)[0];
            _device = new IPEndPoint(address, port);
            _client = new UdpClient(address.AddressFamily);
        }

        public void Send(byte[] telegram)
        {
            while (_client.Available > 0)
            {
                IPEndPoint from = null;
                _client.Receive(ref from);
            }
            _client.Send(telegram, telegram.Length, _device);
        }

        public byte[] Receive(int timeoutMs)
        {
            _client.Client.ReceiveTimeout = timeoutMs;
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    byte[] answer = _client.Receive(ref from);
                    if (from.Equals(_device))
                        return answer;
                }
            }
            catch (SocketException e) when (e.SocketErrorCode == SocketError.TimedOut || e.SocketErrorCode == SocketError.WouldBlock)
            {
                return null;
            }
        }

        public void Dispose()
        {
            _client.Close();
        }
    }
}
