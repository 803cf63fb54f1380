/*
 * A disposable receiver that handles a completed asynchronous result.
 */
using System;

namespace PelreLin.FenlaRex.Core.Services
{
    public interface IEtcServiceReceiver : IDisposable
    {
        void Receive(IAsyncResult result);
    }
}
