using System;

namespace PelreLin.FenlaRex.ScriptEngineStub
{
    /// <summary>
    /// A connection to the message broker, opened by Initialize and closed by Dispose.
    /// </summary>
    internal interface IMessageQueue : IDisposable
    {
        void Initialize(string hostName, string user, string password, string virtualHost, int port);
    }
}
