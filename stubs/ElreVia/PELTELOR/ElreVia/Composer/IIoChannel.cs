// Stand-in of the host (IDE core) type IIoChannel: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An I/O connected to a channel (a parameter) of a device.</summary>
    public interface IIoChannel : IIoConnection
    {
        ParamLoc Locator { get; }
        string DevicePath { get; }
        int? ConnectorId { get; }
        uint ParamId { get; }
        string SubElemIdPath { get; }
        string VisibleElemPath { get; }
    }
}
