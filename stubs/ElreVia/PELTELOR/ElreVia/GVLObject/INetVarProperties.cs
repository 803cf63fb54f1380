// Stand-in of the host (IDE core) type INetVarProperties: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface INetVarProperties
    {
        /// <summary>The network-variable settings of a sender list (protocol, task, identifier, transmission).</summary>
        string ProtocolName { get; set; }
        string TaskName { get; set; }
        string ListIdentifier { get; set; }
        string Interval { get; set; }
        string MinimumGap { get; set; }
        string EventVariable { get; set; }
        bool PackVariables { get; set; }
        bool Checksum { get; set; }
        bool Acknowledge { get; set; }
        bool TransmitCyclic { get; set; }
        bool TransmitOnChange { get; set; }
        bool TransmitOnEvent { get; set; }
    }
}
