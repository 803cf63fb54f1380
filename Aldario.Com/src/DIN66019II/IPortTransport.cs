// Missing vendor code (Aldario.Com.DIN66019II), written for part 086: the port a channel talks over.
using System;

namespace Aldario.Com.DIN66019II
{
    /// <summary>The port of a channel: sends a telegram and receives the answer to it.</summary>
    internal interface IPortTransport : IDisposable
    {
        /// <summary>Drops what was received before and sends the telegram.</summary>
        void Send(byte[] telegram);

        /// <summary>The next whole answer, or null when none came within the time.</summary>
        byte[] Receive(int timeoutMs);
    }
}
