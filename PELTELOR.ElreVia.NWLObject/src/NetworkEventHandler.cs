// Written for this build: the network object plug-in's own NetworkEventHandler (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public delegate void NetworkEventHandler(object sender, NetworkEventArgs2 e);
}
