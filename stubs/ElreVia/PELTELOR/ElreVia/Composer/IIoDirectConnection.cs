// Stand-in of the host (IDE core) type IIoDirectConnection: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An I/O connected directly to an I/O of another instance.</summary>
    public interface IIoDirectConnection : IIoConnection
    {
        /// <summary>The path of the other instance relative to this one ('/'-separated).</summary>
        string OtherInstancePath { get; }
        string OtherIoId { get; }
    }
}
