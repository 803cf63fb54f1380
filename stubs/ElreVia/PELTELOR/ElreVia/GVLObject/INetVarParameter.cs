// Stand-in of the host (IDE core) type INetVarParameter: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface INetVarParameter
    {
        /// <summary>A parameter of a network protocol (from its library): name, type, default and value.</summary>
        string Name { get; }
        string Type { get; }
        string DefaultValue { get; }
        string Value { get; set; }
    }
}
