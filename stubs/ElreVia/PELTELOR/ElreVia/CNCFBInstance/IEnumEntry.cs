// Stand-in of the host (IDE core) type IEnumEntry: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A value of an enumeration parameter type.</summary>
    public interface IEnumEntry
    {
        string Name { get; }

        string Desc { get; }

        short Value { get; }
    }
}
