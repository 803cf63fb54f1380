/*
 * Combines sending a command group asynchronously with receiving its result; it is also
 * disposable.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PelreLin.FenlaRex.Core.Services
{
    public interface IEtcServiceHandler : IDisposable
    {
        void Receive(IAsyncResult result);
        IAsyncResult Send(IETCOnlineService etcService, long cmdGroup, AsyncCallback etcCallback);
    }
}
