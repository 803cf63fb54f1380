// The DIN 66019 II device on the loopback address of part 086's tests (a copy: each test project compiles its own folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ALDARIO.Combivis.Base.Tests
{
    /// <summary>
    /// A device on the loopback address that answers DIN 66019 II telegrams over UDP: reads of the
    /// values it holds (by service field and address, e.g. "I1160F"), writes (stored), and NAK 07
    /// for anything else. It keeps the telegrams it received as text.
    /// </summary>
    sealed class DeviceSimulator : IDisposable
    {
        readonly UdpClient _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        readonly Thread _thread;

        public DeviceSimulator()
        {
            _thread = new Thread(run) { IsBackground = true };
            _thread.Start();
        }

        public ushort Port => (ushort)((IPEndPoint)_udp.Client.LocalEndPoint).Port;

        public Dictionary<string, int> Values { get; } = new Dictionary<string, int>();

        public List<string> Received { get; } = new List<string>();

        void run()
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    byte[] telegram = _udp.Receive(ref from);
                    byte[] answer = answerTo(telegram);
                    _udp.Send(answer, answer.Length, from);
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
        }

        byte[] answerTo(byte[] telegram)
        {
            string text = Encoding.ASCII.GetString(telegram);
            lock (Received)
                Received.Add(text);
            byte[] nak = { 0x15, (byte)'0', (byte)'7' };
            if (text[0] != '\x04')
                return nak;
            if (text[text.Length - 1] == '\x05')
            {
                string key = text.Substring(3, text.Length - 4);
                int value;
                lock (Values)
                {
                    if (!Values.TryGetValue(key, out value))
                        return nak;
                }
                string payload = key[0] + value.ToString("X8");
                var block = new List<byte> { 0x02 };
                block.AddRange(Encoding.ASCII.GetBytes(payload));
                block.Add(0x03);
                block.Add(block.Skip(1).Aggregate((byte)0, (b, c) => (byte)(b ^ c)));
                return block.ToArray();
            }
            // A write: EOT, node, STX, service field and address, 8 digits value, ETX, BCC.
            string body = text.Substring(4, text.Length - 6);
            lock (Values)
                Values[body.Substring(0, body.Length - 8)] = (int)uint.Parse(body.Substring(body.Length - 8), NumberStyles.HexNumber);
            return new byte[] { 0x06 };
        }

        public void Dispose()
        {
            _udp.Close();
        }
    }
}
