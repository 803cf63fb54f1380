// Stand-in of the host (IDE core) type IGatewayDriver: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A way of reaching a gateway (e.g. TCP/IP).</summary>
    public interface IGatewayDriver
    {
        string Name { get; }

        Guid DriverGuid { get; }

        /// <summary>A new set of the driver's parameters, each at its default value.</summary>
        IGatewayParams CreateParams();

        /// <summary>Parses a device address written as text (e.g. "0000.0001").</summary>
        IDeviceAddress CreateDeviceAddress(string stAddress);

        /// <summary>The parameters the driver takes (ids, names, types, defaults).</summary>
        IGatewayParamDescription[] GetParameterDescriptions();
    }
}
