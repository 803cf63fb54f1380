// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace Fdt.ClrExtension.Common.Surrogate
{
    /// <summary>
    /// The endpoint the launching process connects to: a named pipe "FdtClrExtension_&lt;serverId&gt;". Only the
    /// lifetime of the connection is served here (its end raises ClientDisconnected); no caller in this build sends
    /// invocations over it.
    /// </summary>
    internal class SurrogateManagerServiceHost : IDisposable
    {
        private readonly SurrogateManager _surrogateManager;
        private NamedPipeServerStream _pipe;

        public SurrogateManagerServiceHost(SurrogateManager surrogateManager)
        {
            _surrogateManager = surrogateManager;
        }

        public event Action ClientDisconnected;

        public void StartServer(string serverId)
        {
            _pipe = new NamedPipeServerStream("FdtClrExtension_" + serverId, PipeDirection.InOut, 1);
            var listener = new Thread(Listen)
                               {
                                   Name = "CLR Extension Service Host",
                                   IsBackground = true
                               };
            listener.Start(_pipe);
        }

        public void StopServer()
        {
            var pipe = _pipe;
            _pipe = null;
            if (pipe != null)
            {
                pipe.Dispose();
            }
        }

        public void Dispose()
        {
            StopServer();
        }

        private void Listen(object state)
        {
            var pipe = (NamedPipeServerStream)state;
            try
            {
                pipe.WaitForConnection();
                var buffer = new byte[256];
                while (pipe.Read(buffer, 0, buffer.Length) > 0)
                {
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }

            // A pipe closed by StopServer is no disconnect of the client.
            var handler = ClientDisconnected;
            if (_pipe == pipe && handler != null)
            {
                handler();
            }
        }
    }
}
