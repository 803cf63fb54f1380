// Written for this build: IRedundancySynchService, an interface of the redundancy plug-ins (not shipped), with the members its callers use.
using System;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>A service (group and id) the redundant controllers synchronize.</summary>
    public interface IRedundancySynchService
    {
        UInt16 ServiceGroup { get; set; }

        UInt16 ServiceId { get; set; }
    }
}
