// Stand-in of the host (IDE core) type IOnlineDevice: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The connection to one controller: tagged services are sent to it and its replies read.</summary>
    public interface IOnlineDevice
    {
        bool IsConnected { get; }

        void Connect();

        void Disconnect();

        /// <summary>A new request of the service group and command, to be filled with tags.</summary>
        ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService);

        IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState);

        /// <summary>The controller's reply to the request begun with <see cref="BeginExecuteService"/>.</summary>
        IServiceReader EndExecuteService(IAsyncResult asyncResult);
    }
}
