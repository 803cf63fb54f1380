// Missing vendor code (Aldario.Com.DIN66019II), written for part 086: the services of the DIN 66019 II driver.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Aldario.Com.DIN66019II
{
    /// <summary>
    /// The DIN 66019 II driver: opens channels over UDP or serial ports and sends the requests of the
    /// protocol's services on them (telegrams: see Telegram). A request returns its transaction id at
    /// once; the channel's callback is told its result when the device answered (or did not in the
    /// channel's timeout). Results: 0 done; a positive code is the device's error code;
    /// -10 no answer in time, -100 no such channel, -105 an answer that is none, -109 the port cannot be used.
    /// </summary>
    public class Services
    {
        public const int RESULT_TIMEOUT = -10;
        public const int RESULT_NO_CHANNEL = -100;
        public const int RESULT_INVALID_ANSWER = -105;
        public const int RESULT_PORT_NOT_ACCESSIBLE = -109;

        readonly object _lock = new object();
        readonly Dictionary<int, Channel> _channels = new Dictionary<int, Channel>();
        int _lastChannelId;
        int _lastTransactionId;

        /// <summary>Opens a channel to the device at the host and UDP port; returns its id (greater than 0), or -1 when the host is not found.</summary>
        public int OpenChannel(string host, ushort port, int timeout, IServicesCallback callback)
        {
            try
            {
                return add(new Channel(new UdpPortTransport(host, port), timeout, callback));
            }
            catch (Exception e) when (e is System.Net.Sockets.SocketException || e is ArgumentException)
            {
                return -1;
            }
        }

        /// <summary>Opens a channel over the serial port (COM1: 1); returns its id (greater than 0), or -1 when the port cannot be opened.</summary>
        public int OpenChannel(int comPort, int baudRate, int timeout, IServicesCallback callback)
        {
            try
            {
                return add(new Channel(new SerialPortTransport(comPort, baudRate), timeout, callback));
            }
            catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException || e is ArgumentException || e is InvalidOperationException)
            {
                return -1;
            }
        }

        int add(Channel channel)
        {
            lock (_lock)
            {
                _channels.Add(++_lastChannelId, channel);
                return _lastChannelId;
            }
        }

        /// <summary>Closes the channel; its queued requests are answered with -100.</summary>
        public void CloseChannel(int channelId)
        {
            Channel channel;
            lock (_lock)
            {
                if (!_channels.TryGetValue(channelId, out channel))
                    return;
                _channels.Remove(channelId);
            }
            channel.Close();
        }

        /// <summary>The driver holds no locks of its own on a channel (its user keeps them): nothing to release.</summary>
        public void UnlockChannel(int channelId)
        {
        }

        public int ValueReadRequest(int channelId, int nodeAddress, short address)
        {
            return read(channelId, nodeAddress, "P", address, false);
        }

        public int ValueReadRequest(int channelId, int nodeAddress, short address, byte setCode)
        {
            return read(channelId, nodeAddress, "S" + Telegram.Hex(setCode, 2), address, false);
        }

        public int ValueReadRequest(int channelId, int nodeAddress, short address, bool indirectSet)
        {
            return read(channelId, nodeAddress, indirectSet ? "I1" : "I0", address, false);
        }

        public int ValueWriteRequest(int channelId, int nodeAddress, short address, short value)
        {
            return write(channelId, nodeAddress, "P", address, Telegram.Hex(value, 8));
        }

        public int ValueWriteRequest(int channelId, int nodeAddress, short address, int value, byte setCode)
        {
            return write(channelId, nodeAddress, "S" + Telegram.Hex(setCode, 2), address, Telegram.Hex(value, 8));
        }

        public int ValueWriteRequest(int channelId, int nodeAddress, short address, int value, bool indirectSet)
        {
            return write(channelId, nodeAddress, indirectSet ? "I1" : "I0", address, Telegram.Hex(value, 8));
        }

        public int CANopenValueReadRequest(int channelId, int nodeAddress, short address, byte subIndex)
        {
            return read(channelId, nodeAddress, "C" + Telegram.Hex(subIndex, 2), address, false);
        }

        public int CANopenValueWriteRequest(int channelId, int nodeAddress, short address, int value, byte subIndex)
        {
            return write(channelId, nodeAddress, "C" + Telegram.Hex(subIndex, 2), address, Telegram.Hex(value, 8));
        }

        /// <summary>Reads the process data of the service (e.g. 18); the answer has one value per process data word.</summary>
        public int ProcessDataReadRequest(int channelId, int nodeAddress, int service)
        {
            return read(channelId, nodeAddress, "D" + Telegram.Hex(service, 2), 0, false);
        }

        /// <summary>Reads the configurable parameter object (service 21) in the mode at the index.</summary>
        public int ProcessData21ReadRequest(int channelId, int nodeAddress, byte mode, short index)
        {
            return read(channelId, nodeAddress, "K" + Telegram.Hex(mode, 2), index, false);
        }

        /// <summary>Reads the text value with its display format (service 23); the answer is the text.</summary>
        public int TextValueReadRequest(int channelId, int nodeAddress, short address, byte set)
        {
            return read(channelId, nodeAddress, "T" + Telegram.Hex(set, 2), address, true);
        }

        /// <summary>Writes the text value (service 23) and waits for the answer: returns the result (not a transaction id).</summary>
        public int TextValueWriteRequest(int channelId, int nodeAddress, short address, byte set, string text)
        {
            int result = RESULT_TIMEOUT;
            using (var done = new ManualResetEventSlim(false))
            {
                channel(channelId).Enqueue(new Channel.Transaction
                {
                    Id = Interlocked.Increment(ref _lastTransactionId),
                    Telegram = Telegram.WriteRequest(nodeAddress, "T" + Telegram.Hex(set, 2), address, text ?? string.Empty),
                    Done = (r, t, d) => { result = r; done.Set(); }
                });
                done.Wait();
            }
            return result;
        }

        int read(int channelId, int nodeAddress, string serviceField, int address, bool textService)
        {
            return enqueue(channelId, Telegram.ReadRequest(nodeAddress, serviceField, address), textService);
        }

        int write(int channelId, int nodeAddress, string serviceField, int address, string data)
        {
            return enqueue(channelId, Telegram.WriteRequest(nodeAddress, serviceField, address, data), false);
        }

        int enqueue(int channelId, byte[] telegram, bool textService)
        {
            Channel target = channel(channelId);
            int id = Interlocked.Increment(ref _lastTransactionId);
            target.Enqueue(new Channel.Transaction { Id = id, Telegram = telegram, TextService = textService });
            return id;
        }

        Channel channel(int channelId)
        {
            lock (_lock)
            {
                Channel channel;
                if (!_channels.TryGetValue(channelId, out channel))
                    throw new DIN66019IIException(RESULT_NO_CHANNEL);
                return channel;
            }
        }
    }
}
