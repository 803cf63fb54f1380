// Stand-in of the host (IDE core) type IParamTypeBitSet: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A bit set parameter type.</summary>
    public interface IParamTypeBitSet : IParamType
    {
        /// <summary>The names of the bits, by bit number (an empty name: the bit is not used).</summary>
        IEnumerable<string> GetNames();
    }
}
