// Missing vendor code (Aldario.Com.DIN66019II), written for part 086: a channel over a serial port.
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace Aldario.Com.DIN66019II
{
    /// <summary>A channel over a serial port (COM1: port 1) with 7 data bits, even parity and 1 stop bit, as DIN 66019 has it.</summary>
    internal class SerialPortTransport : IPortTransport
    {
        readonly SerialPort _port;

        public SerialPortTransport(int comPort, int baudRate)
        {
            _port = new SerialPort("COM" + comPort, baudRate, Parity.Even, 7, StopBits.One);
            _port.Open();
        }

        public void Send(byte[] telegram)
        {
            _port.DiscardInBuffer();
            _port.Write(telegram, 0, telegram.Length);
        }

        public byte[] Receive(int timeoutMs)
        {
            var answer = new List<byte>();
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!Telegram.IsComplete(answer))
            {
                int remaining = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                if (remaining <= 0)
                    return null;
                _port.ReadTimeout = remaining;
                try
                {
                    answer.Add((byte)_port.ReadByte());
                }
                catch (TimeoutException)
                {
                    return null;
                }
            }
            return answer.ToArray();
        }

        public void Dispose()
        {
            _port.Close();
        }
    }
}
