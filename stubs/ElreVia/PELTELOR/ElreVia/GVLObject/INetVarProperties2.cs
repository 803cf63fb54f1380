// Stand-in of the host (IDE core) type INetVarProperties2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface INetVarProperties2 : INetVarProperties
    {
    }
}
