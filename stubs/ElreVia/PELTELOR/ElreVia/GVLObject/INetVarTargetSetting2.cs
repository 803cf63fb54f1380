// Stand-in of the host (IDE core) type INetVarTargetSetting2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface INetVarTargetSetting2 : INetVarTargetSetting
    {
        /// <summary>The milliseconds of a TIME literal (0 when it is none).</summary>
        uint ScanDuration(string stDuration);
        /// <summary>The least and the greatest sending interval of the protocol (TIME literals), or null.</summary>
        string GetMinInterval(string stProtocolName);
        string GetMaxInterval(string stProtocolName);
    }
}
