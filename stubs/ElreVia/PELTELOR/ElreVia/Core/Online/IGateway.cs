// Stand-in of the host (IDE core) type IGateway: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A configured gateway of the online layer.</summary>
    public interface IGateway
    {
        string Name { get; }

        Guid GatewayGuid { get; }

        /// <summary>The driver the gateway is reached through.</summary>
        Guid DriverGuid { get; set; }

        IGatewayParams Params { get; }

        /// <summary>The parameters of the driver (the same as <see cref="Params"/>); setting them replaces them.</summary>
        IGatewayParams DriverParameters { get; set; }

        /// <summary>The driver of the gateway.</summary>
        IGatewayDriver Driver { get; }

        /// <summary>Where the gateway runs.</summary>
        GatewayFlags Flags { get; }

        bool IsConnected { get; }

        void Connect();

        void Disconnect();

        /// <summary>Starts a scan of the gateway's network: <paramref name="enumCallback"/> is called for each target found, <paramref name="finishedCallback"/> at the end.</summary>
        IAsyncResult BeginEnumDevices(EnumDevicesCallback enumCallback, AsyncCallback finishedCallback, object asyncState);

        void EndEnumDevices(IAsyncResult asyncResult);
    }
}
