/*
 * Starts an asynchronous send of a command group to an online service, with a completion callback.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PelreLin.FenlaRex.Core.Services
{
    public interface IEtcServiceSender
    {
        IAsyncResult Send(IETCOnlineService etcService, long cmdGroup, AsyncCallback etcCallback);
    }
}
