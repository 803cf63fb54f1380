// Stand-in of the host (IDE core) type INetVarLibrary: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface INetVarLibrary
    {
        /// <summary>The parameters of the protocol that the library implements.</summary>
        INetVarParameter[] Parameter { get; }
    }
}
