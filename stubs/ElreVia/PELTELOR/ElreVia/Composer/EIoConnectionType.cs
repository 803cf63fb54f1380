// Stand-in of the host (IDE core) type EIoConnectionType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>What an I/O of a module instance is connected to.</summary>
    public enum EIoConnectionType
    {
        Void,
        Channel,
        Expression,
        Direct,
        Missing,
    }
}
