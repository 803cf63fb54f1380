// Stand-in of the host (IDE core) type INetVarTargetSetting: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface INetVarTargetSetting
    {
        /// <summary>The network protocols the device supports (their names).</summary>
        System.Collections.ArrayList GetProtocolNames();
        /// <summary>The library that implements the protocol.</summary>
        string GetLibrary(string stProtocolName);
    }
}
