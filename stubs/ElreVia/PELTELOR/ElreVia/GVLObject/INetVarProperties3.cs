// Stand-in of the host (IDE core) type INetVarProperties3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface INetVarProperties3 : INetVarProperties2
    {
        Guid guidTaskStartSlot { get; set; }
        Guid guidTaskEndSlot { get; set; }
        /// <summary>Sets the parameter values of the chosen protocol.</summary>
        INetVarParameter[] Parameter { set; }
        bool GetParameterValue(string stParameterName, out string stValue);
    }
}
