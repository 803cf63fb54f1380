// Stand-in of the host (IDE core) type IApplicationObject2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public interface IApplicationObject2 : IApplicationObject
    {
        /// <summary>Adds the library of the network protocol to the application's library manager; null when it can't.</summary>
        PELTELOR.ElreVia.GVLObject.INetVarLibrary InsertLibrary(string stProtocolName);
    }
}
